/// <summary>
/// Values are numbered implicitly from 0, so inserting one shifts every later value.
/// </summary>
public enum IdleMode
{
    Spawn,
    Loop,
    Once,
    NoSuccessiveLoop,
    NotFirstLoop,
    /// <summary>
    /// The name IdleManager gives Spawn: idles played when the character spawns.
    /// </summary>
    AlwaysPlayOnSpawn = Spawn
}
