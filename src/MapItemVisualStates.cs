/// <summary>
/// None is 0, so a field of this type that was never set reads as None.
/// </summary>
public enum MapItemVisualStates
{
    None,
    Visible,
    Invisible
}
