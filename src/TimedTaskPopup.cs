/*
 * Shows a timed task's remaining time and offers to finish it early. Init must run before Start,
 * which reads the task's description and finish time and starts a once-a-second countdown that
 * closes the popup at zero. Finishing early completes the task when the coin balance reaches the
 * fixed price; otherwise the bank popup opens.
 */
using System;
using System.Collections;
using com.calnero.managers.inventoryManager;
using com.calnero.core;
using com.calnero.core.objective;
using com.calnero.managers.exchangeManager;
using com.calnero.sounds;
using com.calnero.localization;
using com.calnero.localization.ui;
using Zenject;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;


public class TimedTaskPopup : BasePopup
{
    [Inject] private InventoryManager inventoryManager;
    [Inject] private ExtendedQuestManager extendedQuestManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private LocalizationManager _localizationManager;

    [SerializeField] private Button CloseButton;
    [SerializeField] private Button FinishNowButton;
    [SerializeField] private Text PriceText;
    [SerializeField] private TimeSpanUI TimeLeft;
    [SerializeField] private Text TaskDescriptionText;
    [SerializeField] private DOTweenAnimation CharacterImageAnimation;
    
    private ActiveTask _activeTask;
    private int _price;
    /// <summary>
    /// True when a tasks-list item opened this popup, so closing it reopens the tasks list at its
    /// TasksTab.
    /// </summary>
    private bool _openTaskPopupOnClose;
    private double _duration;

    public void Init(ActiveTask activeTask, bool openTaskPopupOnClose = false)
    {
        _activeTask = activeTask;
        _openTaskPopupOnClose = openTaskPopupOnClose;
        // Same 2000 figure that TaskItem shows as the coin price.
        _price = 2000;
    }

    private void Start()
    {
        _sceneResourceHolder.Hud.Hide("TimedTaskPopup");
        TaskDescriptionText.text = _localizationManager.GetLocalizedString(_activeTask.TaskInfo.Description);
        // Remaining time is computed once here from server time; after that, the coroutine only
        // counts it down.
        _duration = (extendedQuestManager.GetCountdownFinishTimeOfTask(_activeTask) - FluxCore.Adaptors.Timestamp.GetServerDateTime()).TotalSeconds;
        StartCoroutine(OnTimeTick());
        FinishNowButton.onClick.AddListener(OnFinishNowPressed);
        CloseButton.onClick.AddListener(OnClosePressed);
    }

    private void OnFinishNowPressed()
    {
        var coinAmount = inventoryManager.GetValue(ExchangeType.Score, ScoreType.Coin);
        // Completing needs a balance of at least _price coins; below that, the bank popup opens
        // and this popup stays up.
        if (coinAmount >= _price)
        {
            extendedQuestManager.CompleteTask(_activeTask);
            Close();
        }
        else
        {
            PopupManager.Show<BankPopup>();
        }
    }

    private void OnClosePressed()
    {
        Close();
        if (_openTaskPopupOnClose)
        {
            PopupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", "TasksTab"));
        }
    }

    private void OnTimeFinish()
    {
        Close();
    }

    private IEnumerator OnTimeTick()
    {
        // Waits in real time, so the time scale does not slow it. Example: 125.4 s shows 125.4,
        // then 124.4 and so on, and closes after 126 ticks. A value already at or below zero
        // closes at once.
        while (_duration > 0)
        {
            TimeLeft.SetTimeSpan(TimeSpan.FromSeconds(_duration));
            yield return new WaitForSecondsRealtime(1);
            _duration--;
        }
        OnTimeFinish();
    }

    private void Close()
    {
        PopupManager.Hide<TimedTaskPopup>();
        // The character animation plays backwards as the popup hides, and the HUD hidden in Start
        // is shown again.
        CharacterImageAnimation.DOPlayBackwards();
        _sceneResourceHolder.Hud.Show("TimedTaskPopup");
    }
}
