namespace com.calnero.core.objective
{
    /// <summary>
    /// Values of Task.Type as the map reads them. 1 and 2 are the task classes named in TaskTypes
    /// (pay stars; pay stars and wait).
    /// </summary>
    public static class TaskType
    {
        /// <summary>
        /// The timed task (2), whose "ItemId" parameter names the map item marked while it runs.
        /// </summary>
        public const int Find = 2;
    }
}
