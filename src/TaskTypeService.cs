using com.calnero.core.objective;
using UnityEngine;

/// <summary>
/// Makes the object of a task's class: the TaskTypes name of its Type, through TaskFactory.
/// </summary>
public class TaskTypeService : MonoBehaviour
{
    /// <summary>
    /// Null (and an error in the log) when the task's Type has no registered class.
    /// </summary>
    public TaskBase CreateTask(Task task)
    {
        var taskObject = TaskFactory.CreateTask(((TaskTypes)task.Type).ToString(), task);
        if (taskObject == null)
        {
            LogManager.sendLogErrorEvent("No task class for type " + task.Type + " of task " + task.Id, FluxCore.LogPriority.High, nameof(TaskTypeService), nameof(CreateTask));
        }

        return taskObject;
    }
}
