namespace com.calnero.sounds
{
    /// <summary>
    /// Told by SoundManager when sound effects are switched on or off.
    /// </summary>
    public interface ISoundToggleSubscriber : ISubscriber
    {
        void SoundToggle(bool enabled);
    }
}
