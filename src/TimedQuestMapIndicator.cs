/*
 * Shows on the map whether a timed task is counting down or finished, by switching one of two
 * child objects on. SetTask stores the task and refreshes it at once. After that, the quest
 * manager's timed-task event refreshes it again, but only for the same task id.
 */
using com.calnero.core.objective;
using DG.Tweening;
using Firebase.Analytics;
using FluxCore;
using UnityEngine.UI;
using UnityEngine;
using Zenject;


public class TimedQuestMapIndicator : MonoBehaviour
{
    [Inject] private ExtendedQuestManager _extendedQuestManager;

    [SerializeField] protected GameObject Countdown;
    [SerializeField] protected GameObject Completed;

    /// <summary>
    /// Null until SetTask; the event handler ignores events until then.
    /// </summary>
    private ActiveTask _activeTask;

    protected void Start()
    {
        _extendedQuestManager.OnTimedTaskComplete += OnTimedTaskComplete;
    }

    protected void OnDestroy()
    {
        _extendedQuestManager.OnTimedTaskComplete -= OnTimedTaskComplete;
    }

    public void SetTask(ActiveTask activeTask)
    {
        _activeTask = activeTask;
        Refresh();
    }

    private void Refresh()
    {
        // SetTask must be called before any refresh. A null task throws here.
        // A countdown that ran out moves the task on to Finished first, as TaskItem.Fill does.
        _extendedQuestManager.RefreshTimedTaskStatus(_activeTask);
        switch (_activeTask.State)
        {
            // Completable is the counting-down state, so only the countdown object shows.
            case TaskState.Completable:
                Countdown.SetActive(true);
                Completed.SetActive(false);
                break;
            case TaskState.Finished:
                Countdown.SetActive(false);
                Completed.SetActive(true);
                break;
            // Any other state, such as Activated before the timer starts, hides both objects.
            default:
                Countdown.SetActive(false);
                Completed.SetActive(false);
                break;
        }
    }

    private void OnTimedTaskComplete(int taskId)
    {
        if (_activeTask != null && _activeTask.TaskId == taskId)
        {
            Refresh();
        }
    }
}
