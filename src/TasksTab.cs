/*
 * Builds and animates the quest list for a tab. Start runs as a coroutine with the popup's
 * interaction off: it creates rows for active and finished quests and sets the episode slider and
 * title. It then waits for the popup's entrance, accepts the finished quests, animates the slider
 * gain and grows in the rows for new quests. Only then does it turn interaction back on.
 * SetInteraction and DoRandomTask act on the row lists Start fills.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FluxCore;
using Calnero.AssetBundles.ConditionalLoader;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TasksTab : BaseTab
{
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private com.calnero.sounds.SoundManager _soundManager;
    [Inject] private LogManager _logManager;
    [Inject] private BadgeManager _badgeManager;
    [Inject] private com.calnero.RateApp.RateAppManager _rateAppManager;

    [SerializeField] private TasksPopup TasksPopup;
    [SerializeField] private GameObject SliderParticles;
    [SerializeField] private Text SliderValueText;
    [SerializeField] private Slider DayProgressSlider;
    [SerializeField] private TaskItem TaskItemPrefab;
    [SerializeField] private ScrollRect TaskScroller;
    [SerializeField] private GameObject NewStoriesArea;
    [SerializeField] private com.calnero.localization.ui.LocalizedLabelUI DayText;
    [SerializeField] private Image EpisodeImage;
    [SerializeField] private GameObject RateAppTaskPrefab;
    /// <summary>
    /// Finished rows play their exit animation, so SetInteraction never touches them.
    /// </summary>
    private List<TaskItem> finishedQuestsTaskItems = new List<TaskItem>();
    private List<TaskItem> newQuestsTaskItems = new List<TaskItem>();
    private List<TaskItem> activeQuestsTaskItems = new List<TaskItem>();
    private IEnumerator Start()
    {
        TasksPopup.SetInteraction(false);
        _badgeManager.ClearBadge("taskpopup.todo");
        finishedQuestsTaskItems = new List<TaskItem>();
        newQuestsTaskItems = new List<TaskItem>();
        activeQuestsTaskItems = new List<TaskItem>();
        EpisodeImage.sprite = _extendedQuestManager.ActiveEpisodeImage;
        var finishedQuests = _extendedQuestManager.GetActiveQuests(com.calnero.quests.QuestStateType.FINISHED);
        var activeQuests = _extendedQuestManager.GetActiveQuests(com.calnero.quests.QuestStateType.ACTIVE);
        var newQuests = _extendedQuestManager.GetActiveQuests(com.calnero.quests.QuestStateType.NEW);
        // This check covers a tab with no quests at all, before anything animates.
        if (finishedQuests.Count + activeQuests.Count + newQuests.Count == 0)
        {
            NewStoriesArea.SetActive(true);
        }
        foreach (var activeQuest in activeQuests)
        {
            var taskItem = Instantiate(TaskItemPrefab, TaskScroller.content, false);
            taskItem.Init(activeQuest, TasksPopup);
            activeQuestsTaskItems.Add(taskItem);
        }
        foreach (var activeQuest in finishedQuests)
        {
            var taskItem = Instantiate(TaskItemPrefab, TaskScroller.content, false);
            taskItem.Init(activeQuest, TasksPopup);
            finishedQuestsTaskItems.Add(taskItem);
        }
        DayProgressSlider.value = _extendedQuestManager.EpisodeCompletePercentage;
        // The text puts "%" before the value and drops the fraction. For example, 47.8 shows as
        // "%47".
        SliderValueText.text = "%" + (int)DayProgressSlider.value;
        DayText.SetLocalizationTextKey(_extendedQuestManager.GetEpisodeById(_extendedQuestManager.ActiveEpisodeId).name);
        if (_rateAppManager.IsActiveAndEnabled && _rateAppManager.IsActivatedOnce)
        {
            Instantiate(RateAppTaskPrefab, TaskScroller.content, false);
        }

        // Waiting lets the player see the accept and enter animations.
        yield return new WaitUntil(() => TasksPopup.EnterAnimationFinished);

        if (finishedQuestsTaskItems.Count > 0)
        {
            foreach (var taskItem in finishedQuestsTaskItems)
            {
                // Accepting can raise EpisodeCompletePercentage, which is why the slider is
                // compared below against the value it had before.
                _extendedQuestManager.AcceptQuest(taskItem.ActiveQuest);
                _soundManager.PlaySound("5");
                taskItem.PlayExitAnimation();
            }
            yield return new WaitForSeconds(0.40f);
        }

        // Start does not wait for this tween. The slider moves over 0.75 seconds, and the
        // particles switch off after another 0.75 seconds.
        if (_extendedQuestManager.EpisodeCompletePercentage > DayProgressSlider.value)
        {
            SliderParticles.gameObject.SetActive(true);
            DOTween.Sequence().Append(DayProgressSlider.DOValue(_extendedQuestManager.EpisodeCompletePercentage, 0.75f).OnUpdate(() => SliderValueText.text = "%" + (int)DayProgressSlider.value).SetEase(Ease.OutSine)).AppendInterval(0.75f).OnComplete(() => SliderParticles.gameObject.SetActive(false));
        }

        foreach (var activeQuest in newQuests)
        {
            var taskItem = Instantiate(TaskItemPrefab, TaskScroller.content, false);
            taskItem.Init(activeQuest, TasksPopup);
            // Zero scale hides new rows until their enter animation grows them.
            taskItem.transform.localScale = Vector3.zero;
            newQuestsTaskItems.Add(taskItem);
        }

        if (newQuestsTaskItems.Count > 0)
        {
            foreach (var taskItem in newQuestsTaskItems)
            {
                taskItem.transform.localScale = Vector3.zero;
                _soundManager.PlaySound("6");
                // The row stays in newQuestsTaskItems after its quest becomes ACTIVE, so
                // DoRandomTask and SetInteraction still reach it through that list.
                taskItem.ActiveQuest.ChangeState(com.calnero.quests.QuestStateType.ACTIVE);
                taskItem.PlayEnterAnimation();
            }
            yield return new WaitForSeconds(0.63f);
        }

        // The counts come from before the finished quests were accepted. This adds the case where
        // only finished quests existed, so the list is now empty.
        if (activeQuests.Count + newQuests.Count == 0)
        {
            NewStoriesArea.SetActive(true);
        }

        TasksPopup.SetInteraction(true);
    }

    public override void OnOpenedByTabClick()
    {
        base.OnOpenedByTabClick();
        _logManager.logAction(200214);
    }
    public override void SetInteraction(bool value)
    {
        // Only vertical scrolling is toggled; the horizontal setting is left as it is.
        TaskScroller.vertical = value;
        foreach (var item in newQuestsTaskItems)
        {
            item.SetInteraction(value);
        }
        foreach (var item in activeQuestsTaskItems)
        {
            item.SetInteraction(value);
        }
    }
    public bool DoRandomTask()
    {
        // Rows for active quests are picked before rows for new quests. When both lists are empty,
        // the method logs an error and returns false.
        if (activeQuestsTaskItems.Count > 0)
        {
            activeQuestsTaskItems.GetRandomElement().CompleteTask();
            return true;
        }
        if (newQuestsTaskItems.Count > 0)
        {
            newQuestsTaskItems.GetRandomElement().CompleteTask();
            return true;
        }
        Debug.LogError("No task for random task do.");
        return false;
    }
}
