using System.Collections.Generic;
using System.Linq;

namespace com.calnero.core.objective
{
    /// <summary>
    /// The object of a task class (TaskFactory makes it from a task definition). PrepareParameters
    /// reads the definition's parameters by key; a derived task calls it first, then parses its
    /// own.
    /// </summary>
    public abstract class TaskBase
    {
        public Task TaskInfo { get; private set; }

        public Dictionary<string, string> parameters { get; set; }

        internal void Init(Task taskInfo)
        {
            TaskInfo = taskInfo;
            PrepareParameters();
        }

        public virtual void PrepareParameters()
        {
            parameters = TaskInfo.TaskParameters.ToDictionary(parameter => parameter.Key, parameter => parameter.Value);
        }
    }
}
