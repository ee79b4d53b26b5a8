using Zenject;

namespace com.calnero.localization
{
    /// <summary>
    /// Fired by LocalizationManager after the active language changed and its strings are loaded.
    /// </summary>
    public class LanguageChangedSignal : Signal<LanguageChangedSignal>
    {
    }
}
