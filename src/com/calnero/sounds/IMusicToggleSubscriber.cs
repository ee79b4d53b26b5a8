namespace com.calnero.sounds
{
    /// <summary>
    /// Told by SoundManager when music is switched on or off.
    /// </summary>
    public interface IMusicToggleSubscriber : ISubscriber
    {
        void MusicToggle(bool enabled);
    }
}
