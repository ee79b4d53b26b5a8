/// <summary>
/// None is 0, so a field of this type that was never set reads as None.
/// </summary>
public enum MapItemVisualStates
{
    None,
    Visible,
    Invisible,
    /// <summary>
    /// Names the visual controllers and cutscene data give None: no target state.
    /// </summary>
    Undefined = None,
    NoState = None
}
