/*
 * Registers with the quest manager on Start and leaves it on destroy; for each task change it asks
 * TaskTypeService for the task's object and logs the quest id, task id, state and a description
 * built from that object, or the raw type number when no class is registered.
 */
using System.Linq;
using com.calnero.core.objective;
using com.calnero.quests;
using UnityEngine;
using Zenject;

/// <summary>
/// Writes every change of the player's tasks to the log, with the task's class and parameters.
/// </summary>
public class TaskTraceService : MonoBehaviour, ITaskSubscriber
{
    [Inject] private QuestManager _questManager;
    [Inject] private TaskTypeService _taskTypeService;

    private void Start()
    {
        _questManager.AddDelegate(this);
    }

    private void OnDestroy()
    {
        if (_questManager != null)
        {
            _questManager.RemoveDelegate(this);
        }
    }

    public void TaskRefreshed(ActiveTask activeTask)
    {
        var taskObject = _taskTypeService.CreateTask(activeTask.TaskInfo);
        // Each parameter adds a leading space, so a PayXStar task with one parameter count=5 reads
        // "PayXStar count=5".
        var description = taskObject == null
            ? "type " + activeTask.TaskInfo.Type
            : taskObject.GetType().Name + string.Concat(taskObject.parameters.Select(pair => " " + pair.Key + "=" + pair.Value));
        LogManager.sendLogEvent("Quest " + activeTask.activeObjective.Id + " task " + activeTask.TaskId + " (" + description + "): " + activeTask.State);
    }
}
