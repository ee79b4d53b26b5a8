/// <summary>
/// Kinds of things that can be unlocked, with None as the zero default.
/// </summary>
public enum UnlockType
{
    None,
    Food,
    Category,
    Feature,
    Booster,
    Area
}
