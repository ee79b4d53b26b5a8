namespace com.calnero.core.objective
{
    /// <summary>
    /// Values of Task.Type that have no task class of their own. 1 and 2 are the task classes
    /// named in TaskTypes (pay stars; pay stars and wait).
    /// </summary>
    public static class TaskType
    {
        /// <summary>Find an item on the map: the "ItemId" parameter names it.</summary>
        public const int Find = 3;
    }
}
