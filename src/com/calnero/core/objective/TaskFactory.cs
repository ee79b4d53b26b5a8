using System;
using System.Collections.Generic;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Task classes by name (registered at start) and the making of their objects.
    /// </summary>
    public static class TaskFactory
    {
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        public static void RegisterTaskType(string typeName, Type type)
        {
            Types[typeName] = type;
        }

        /// <summary>
        /// A new object of the class registered as typeName, its parameters read from taskInfo;
        /// null when no class is registered under that name.
        /// </summary>
        public static TaskBase CreateTask(string typeName, Task taskInfo)
        {
            Type type;
            if (!Types.TryGetValue(typeName, out type) || type == null)
            {
                return null;
            }

            var task = (TaskBase)Activator.CreateInstance(type);
            task.Init(taskInfo);
            return task;
        }
    }
}
