using Zenject;

/// <summary>
/// Fired by SoundManager with the new value when sound effects are switched on or off.
/// </summary>
public class SoundToggleSignal : Signal<SoundToggleSignal, bool>
{
}
