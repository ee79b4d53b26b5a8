namespace com.calnero.localization
{
    /// <summary>
    /// Told by LocalizationManager when the active language changes.
    /// </summary>
    public interface ILocalizationSubscriber : ISubscriber
    {
        void LanguageChanged(string languageCode);
    }
}
