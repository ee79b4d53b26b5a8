/// <summary>
/// An entry that competes by priority: the highest value wins.
/// </summary>
public interface IPrioritised
{
    int GetPriority();
}
