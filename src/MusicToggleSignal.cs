using Zenject;

/// <summary>
/// Fired by SoundManager with the new value when music is switched on or off.
/// </summary>
public class MusicToggleSignal : Signal<MusicToggleSignal, bool>
{
}
