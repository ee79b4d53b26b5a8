using System;

namespace com.calnero.core.objective
{
    /// <summary>
    /// A named setting of a task, e.g. "Duration" (minutes) of a timed task.
    /// </summary>
    [Serializable]
    public class TaskParameter
    {
        public string Key;
        public string Value;
    }
}
