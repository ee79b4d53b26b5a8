/// <summary>
/// The task classes, by name; each value is the Task.Type that the class serves.
/// </summary>
public enum TaskTypes
{
    PayXStar = 1,
    PayXStarWaitYMinute = 2
}
