/*
 * Drives one row of the tasks list: it shows a quest's current task with its star price, lets the
 * player pay stars to complete it, and runs a start, wait and finish flow for timed tasks. Init
 * must hand in the quest and the owning TasksPopup before Unity calls Start, which wires the
 * button, sets a default layout and calls Fill. Fill picks the layout from the quest's running
 * state, the task type and the timed-task state. It also sets _startAmount, the star cost that the
 * click handlers and PlaySpendAnimation read later. A click plays the star-flight animation, which
 * spends the stars and then completes or starts the task through ExtendedQuestManager and closes
 * the popup. The manager's timed-task event re-runs Fill so the row follows the timer.
 */
using DG.Tweening;
using FluxCore;
using FluxCore.Adaptors;
using com.calnero.core;
using com.calnero.core.objective;
using com.calnero.quests;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.sounds;
using com.calnero.localization;
using com.calnero.localization.ui;
using Calnero.AssetBundles.ConditionalLoader;
using Newtonsoft.Json;
using RSG;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TaskItem : MonoBehaviour
{
    [Inject] private PopupManager _popupManager;
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private SoundManager _soundManager;
    [Inject] private AssetBundleManager _assetBundleManager;
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private LogManager _logManager;
    [Inject] private ExchangeManager _exchangeManager;
    [Inject] private TaskIconProvider _taskIconProvider;

    [SerializeField] private GameObject StarTweenUIObjectPrefab;
    [SerializeField] private Animator Animator;
    [Header("Main Child Objects")]
    [SerializeField] private Image TaskImage;
    [SerializeField] private Button TaskButton;
    [SerializeField] private Text StarButtonText;
    [SerializeField] private Text CoinButtonText;
    [SerializeField] private Text DoItText;
    [SerializeField] private Text TaskDescription;
    [Header("Mini Star Tween")]
    [SerializeField] private Image MiniStarTween;
    [SerializeField] private Text MiniStarTweenText;
    [Header("Timer Child Objects")]
    [SerializeField] private GameObject TimerArea;
    [SerializeField] private TimeDifferenceUI Timer;
    [SerializeField] private Animator TimerAnimator;
    [SerializeField] private GameObject StarArea;
    [SerializeField] private GameObject CoinArea;
    [SerializeField] private GameObject DoItArea;
    [SerializeField] private Image StarImage;
    [Header("Stepped Child Objects")] [SerializeField] private TaskItemSlider TaskItemSlider;
    /// <summary>
    /// Owning popup, set by Init; every action closes it and CompleteTask locks its interaction.
    /// </summary>
    private TasksPopup _tasksPopup;
    /// <summary>
    /// Stars charged on click, set by Fill; it is zero for a finished timed task, so that click
    /// completes the task without spending.
    /// </summary>
    private int _startAmount;
    /// <summary>
    /// Pointer arrow added by Fill for a type 1 task and destroyed on the first click.
    /// </summary>
    private PointerArrow _arrow;
    
    /// <summary>
    /// Set by Fill for type 2 tasks; makes OnTaskButtonClick choose its action from the task state.
    /// </summary>
    private bool _timedTask;
    /// <summary>
    /// True when the quest has more than one task; CompleteTask then advances the slider.
    /// </summary>
    private bool _stepQuest;

    public ActiveQuest ActiveQuest { get; private set; }
    public ActiveTask ActiveTask { get; private set; }

   
    /// <summary>
    /// Must run before Start, because Start reads ActiveQuest at once and the click paths close
    /// _tasksPopup.
    /// </summary>
    public void Init(ActiveQuest activeQuest, TasksPopup tasksPopup)
    {
        _tasksPopup = tasksPopup;
        ActiveQuest = activeQuest;
    }

    private void Start()
    {
        // The row stays unclickable until SetInteraction(true) is called.
        TaskButton.enabled = false;
        TaskButton.onClick.AddListener(OnTaskButtonClick);

        TaskDescription.text = _localizationManager.GetLocalizedString(ActiveQuest.questInfo.Name);
        // The null check skips the assignment if the Image is gone by the time the sprite callback
        // runs.
        _taskIconProvider.GetSprite(ActiveQuest.Id, (sprite) =>
        {
            if (TaskImage != null)
            {
                TaskImage.sprite = sprite;
            }
        });
        TimerArea.SetActive(false);
        TaskButton.gameObject.SetActive(true);
        MiniStarTween.gameObject.SetActive(false);
        TaskItemSlider.gameObject.SetActive(false);

        TimerArea.gameObject.SetActive(false);
        CoinArea.gameObject.SetActive(false);
        StarArea.gameObject.SetActive(true);
        DoItArea.gameObject.SetActive(false);
        
        // Removed again in OnDestroy so the manager holds no handler of a destroyed row.
        _extendedQuestManager.OnTimedTaskComplete += OnTimedTaskFinish;
        
        Fill();
    }

    private void Fill()
    {
        if (ActiveQuest.IsRunning())
        {
            // ActiveTask is assigned only for running quests; for other quests the button is
            // hidden, so the click paths that read it are not reached.
            ActiveTask = _extendedQuestManager.GetActiveTask(ActiveQuest);
            _startAmount = ActiveTask.TaskInfo.Price.Value;
            StarButtonText.text = _startAmount.ToString();

            if (ActiveQuest.ActiveTaskList.Count > 1)
            {
                _stepQuest = true;
                // Example: three tasks with one completed gives a slider showing 1/3 with two
                // dividers.
                int finishedTask = ActiveQuest.ActiveTaskList.FindAll((activeTask) => activeTask.State == TaskState.Completed).Count;
                TaskItemSlider.gameObject.SetActive(true);
                TaskItemSlider.Init(finishedTask, ActiveQuest.ActiveTaskList.Count);
            }

            if (ActiveTask.TaskInfo.Type == 1)
            {
                // The arrow is added only while at most one quest counts as completed or ended
                // completely.
                var quests = _extendedQuestManager.GetActiveQuests((activeQuest) => activeQuest.IsCompleted() || activeQuest.IsEndedCompletely());
                if (quests.Count <= 1)
                {
                    _arrow = PointerArrow.AddArrow(TaskButton.transform as RectTransform, PointerArrow.Direction.Up, 25);
                }
            }
            else if (ActiveTask.TaskInfo.Type == 2)
            {
                _timedTask = true;
                // Refreshing first lets a countdown that has already run out move the task on
                // before its state is read below.
                _extendedQuestManager.RefreshTimedTaskStatus(ActiveTask);
                if (ActiveTask.State == TaskState.Activated)
                {
                    TimerArea.SetActive(true);
                    // The Y parameter is in minutes and is parsed with the invariant culture, so
                    // "1.5" becomes 90 seconds; before the task starts, the timer shows this full
                    // length.
                    float duration = float.Parse(ActiveTask.TaskInfo.TaskParameters.Find(taskParameter => taskParameter.Key == PayXStarWaitYMinute.YParameterName).Value, System.Globalization.CultureInfo.InvariantCulture) * 60;
                    Timer.SetTimeSpan(TimeSpan.FromSeconds(duration));
                    
                }
                else if (ActiveTask.State == TaskState.Completable)
                {
                    TimerArea.SetActive(true);
                    TimerAnimator.enabled = true;
                    // Remaining seconds are the finish time minus server time, truncated to an
                    // int; when the countdown ends, the popup closes.
                    Timer.SetCountdown((int) ((_extendedQuestManager.GetCountdownFinishTimeOfTask(ActiveTask) - Timestamp.GetServerDateTime()).TotalSeconds), 0.5f);
                    Timer.SetCompleteCallback(() =>
                    {
                        _tasksPopup.Close();
                    });
                    CoinArea.gameObject.SetActive(true);
                    StarArea.gameObject.SetActive(false);
                    DoItArea.gameObject.SetActive(false);
                    // This matches the 2000 coin price that TimedTaskPopup uses for finishing
                    // early.
                    CoinButtonText.text = "2000";
                }
                else if (ActiveTask.State == TaskState.Finished)
                {
                    TimerArea.SetActive(false);
                    Timer.SetCompleteCallback(null);
                    // A zero cost sends the next click through CompleteTask's branch that spends
                    // nothing.
                    _startAmount = 0;
                    CoinArea.gameObject.SetActive(false);
                    StarArea.gameObject.SetActive(false);
                    DoItArea.gameObject.SetActive(true);
                    DoItText.text = "Do!";
                }
            }
            else
            {
                Debug.LogError("Unknown task type for " + ActiveQuest + " " + ActiveTask.TaskInfo.Type);
            }
        }
        else
        {
            TaskButton.gameObject.SetActive(false);
            // A quest that is not running shows the price of its task with the highest Order; Last
            // throws if the task list is empty.
            _startAmount = ActiveQuest.ActiveTaskList.OrderBy(activeTask => activeTask.TaskInfo.Order).Last().TaskInfo.Price.Value;
            StarButtonText.text = _startAmount.ToString();
        }
    }

    private void OnTaskButtonClick()
    {
        // Disabled at once so repeat clicks cannot start a second spend; only SetInteraction turns
        // it back on.
        TaskButton.enabled = false;
        
        if (_arrow != null)
        {
            Destroy(_arrow.gameObject);
        }

        if (_timedTask)
        {
            // Activated means pay and start the timer; Completable opens the finish-now popup with
            // a flag that reopens the tasks list on close; any other state completes the task.
            if(ActiveTask.State == TaskState.Activated)
            {
                StartTimedTask();
            }
            else if (ActiveTask.State == TaskState.Completable)
            {
                _tasksPopup.Close();
                _popupManager.Show<TimedTaskPopup>().Init(ActiveTask, true);
            }
            else
            {
                CompleteTask();
            }
        }
        else
        {
            CompleteTask();
        }
    }

    private void OnTimedTaskFinish(int taskId)
    {
        // Only the event for this row's own task rebuilds the layout.
        if (ActiveTask != null && taskId == ActiveTask.TaskId)
        {
            Fill();
        }
    }


    /// <summary>
    /// Locks the whole popup, logs, and advances the slider. With a cost, the completion runs only
    /// after the spend animation: stars are deducted, then the popup closes, then the manager
    /// completes the task. Without a cost, it logs, closes and completes at once.
    /// </summary>
    public void CompleteTask()
    {
        _tasksPopup.SetInteraction(false);

        // The task id is read from the manager here rather than from the cached ActiveTask.
        int taskId = _extendedQuestManager.GetActiveTask(ActiveQuest).TaskId;
        _logManager.logAction(200201, taskId);
        if (_stepQuest)
        {
            TaskItemSlider.IncreaseValue();
        }

        if (_startAmount > 0)
        {
            PlaySpendAnimation(() =>
            {
                _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int)ScoreType.Star, -1 * _startAmount), 200201, taskId);
                _tasksPopup.Close();
                _extendedQuestManager.CompleteTask(ActiveTask);
                _logManager.logAction(200202, ActiveTask.TaskId);
            });
        }
        else
        {
            _logManager.logAction(200202, ActiveTask.TaskId);
            _tasksPopup.Close();
            _extendedQuestManager.CompleteTask(ActiveTask);
        }
    }

    /// <summary>
    /// After the animation, stars are deducted, the popup closes and the quest timer starts. When
    /// the timer callback fires, the status is refreshed, and the finish popup opens only if the
    /// task is then Completable.
    /// </summary>
    private void StartTimedTask()
    {
        PlaySpendAnimation(() =>
        {
            _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int)ScoreType.Star, -1 * _startAmount));
            
            _tasksPopup.Close();
            _extendedQuestManager.StartQuestTimer(ActiveTask, () =>
            {
                _extendedQuestManager.RefreshTimedTaskStatus(ActiveTask);
                if (ActiveTask.State == TaskState.Completable)
                {
                    _popupManager.Show<TimedTaskPopup>().Init(ActiveTask);
                }
                else
                {
                    Debug.Log("TimedTaskPopup didnt open for " + ActiveTask + " timer finished.");
                }
            });
        });
    }

    /// <summary>
    /// Checks that removing _startAmount stars is a valid exchange. If it is not, the popup closes,
    /// NoStarPopup opens and the callback never runs, so nothing is spent or completed. If it is
    /// valid, the task's rewards are queued before the stars fly.
    /// </summary>
    private void PlaySpendAnimation(Action callback)
    {
        var checkResult = _exchangeManager.CheckExchangeValidity(new ExchangeData(ExchangeType.Score, (int)ScoreType.Star, -1 * _startAmount));
        if (checkResult.isValid)
        {
            AfterCutsceneRewardGiver.Instance.AddRewards(ActiveTask.TaskInfo.Rewards);
            _soundManager.PlaySound("3", false);
            int i = 0;
            // One star flies per unit of cost except the last, each 0.2 s after the one before.
            // For a cost of 3, stars leave at 0 and 0.2 s.
            for (i = 0; i < _startAmount - 1; i++)
            {
                // Each iteration declares its own starTweenUI, so every sequence destroys only its
                // own star.
                var starTweenUI = Instantiate(StarTweenUIObjectPrefab, _tasksPopup.transform, false);
                starTweenUI.transform.position = DropFloatController.Terminals[DropFloatTerminalType.Star].transform.position;
                DOTween.Sequence()
                    .AppendInterval((i) * 0.2f)
                    .Append(starTweenUI.transform.DOJump(MiniStarTween.transform.position, 2, 1, 0.75f).SetEase(Ease.InQuad))
                    .AppendCallback(() =>
                    {
                        Destroy(starTweenUI);
                    });
            }

            // The final star uses the i left by the loop, so with a cost of 3 it leaves at 0.4 s,
            // after the others. With a cost of 0 or less, the loop does not run and it leaves at
            // once.
            var mainStarTweenUI = Instantiate(StarTweenUIObjectPrefab, _tasksPopup.transform, false);
            mainStarTweenUI.transform.position = DropFloatController.Terminals[DropFloatTerminalType.Star].transform.position;

            DOTween.Sequence()
                .AppendInterval((i) * 0.2f)
                .Append(mainStarTweenUI.transform.DOJump(MiniStarTween.transform.position,  2, 1, 0.75f).SetEase(Ease.InQuad))
                .AppendCallback(() =>
                {
                    Destroy(mainStarTweenUI);
                })
                .Append(TaskButton.image.DOFade(0, 0.2f))
                .AppendCallback(() =>
                {
                    // The button hides only after its fade, and the "-price" label replaces it
                    // before rising 15 units.
                    TaskButton.gameObject.SetActive(false);
                    MiniStarTween.gameObject.SetActive(true);
                    MiniStarTweenText.text = "-" + ActiveTask.TaskInfo.Price.Value;
                })
                .Append(MiniStarTween.rectTransform.DOMoveY(MiniStarTween.rectTransform.position.y + 15, 0.15f))
                .OnComplete(() =>
                {
                    // Interaction comes back before the callback runs, and the callback then
                    // closes the popup.
                    _tasksPopup.SetInteraction(true);
                    MiniStarTween.gameObject.SetActive(false);
                    callback();
                });
        }
        else
        {
            _tasksPopup.Close();
            _popupManager.Show<NoStarPopup>();
        }
    }

    private void OnDestroy()
    {
        _extendedQuestManager.OnTimedTaskComplete -= OnTimedTaskFinish;
    }

    public void SetInteraction(bool value)
    {
        TaskButton.enabled = value;
    }

    public void PlayEnterAnimation()
    {
        Animator.SetTrigger("Enter");
    }

    public void PlayExitAnimation()
    {
        Animator.SetBool("Exit", true);
        // Destruction waits 0.5 s so the exit animation can play.
        Destroy(gameObject, 0.5f);
    }
}
