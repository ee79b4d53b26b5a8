/*
 * Cheat that moves quest progress to a chosen quest and reloads the main scene. Prepare adds an
 * int quest id, two flags, a Start button for quest 29 and one button per episode for that
 * episode's last quest. JumpToQuest deactivates every active quest and activates the back-traced
 * quest list. It then completes and re-accepts whatever is active, hides the cheat popup, destroys
 * the cutscene manager's GameObject and loads the main scene.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.cheatManager;
using com.calnero.quests;
using Zenject;

public class CheatQuest : BaseCheat
{
    [Inject]
    private PopupManager _popupManager;

    [Inject]
    private LoadingManager _loadingManager;

    [Inject]
    private QuestManager _questManager;

    [Inject]
    private ExtendedQuestManager _extendedQuestManager;

    [Inject]
    private com.calnero.localization.LocalizationManager _localizationManager;

    [Inject]
    private CutsceneManager _cutsceneManager;

    public override void Prepare()
    {
        this.SetIntArgument("QuestIdSet", 0);
        this.SetBoolArgument("IncludeQuest", false);
        this.SetBoolArgument("AutoPlay", false);
        this.SetButtonArgument("Start", () => JumpToQuest(29));
        foreach (var pair in _extendedQuestManager.EpisodeLastQuest)
        {
            string episodeName = _localizationManager.GetLocalizedString(_extendedQuestManager.GetEpisodeById(pair.Key).name);
            // pair is the foreach variable, so each lambda captures its own episode's last quest
            // id; episodes with the same localized name share one key, and the later one replaces
            // the earlier.
            this.SetButtonArgument("End Of " + episodeName, () => JumpToQuest(pair.Value));
        }
    }

    public override void ApplyCheat()
    {
        var questIdSetValue = CheatArgumentHelper.GetIntArgument(this, "QuestIdSet");
        // A null id, left by unparsable text, skips the jump.
        if (questIdSetValue.HasValue)
        {
            JumpToQuest(questIdSetValue.Value);
        }
    }

    private void JumpToQuest(int questId)
    {
        AutoPlayer.RunAfterMainSceneLoader = CheatArgumentHelper.GetBoolArgument(this, "AutoPlay").Value;
        // The null check matters only when IncludeQuest holds no value; otherwise the flag is
        // passed through.
        List<int> questIds = _extendedQuestManager.GetBackTraceQuests(questId, CheatArgumentHelper.GetBoolArgument(this, "IncludeQuest") == null ? false : CheatArgumentHelper.GetBoolArgument(this, "IncludeQuest").Value);
        List<ActiveQuest> questsToRemove = _questManager.activeQuestCollection.GetActiveQuests();
        // Walking backwards keeps the loop valid even if deactivation removes entries from the
        // returned list.
        for (int i = questsToRemove.Count - 1; i >= 0; i--)
        {
            ActiveQuest quest = questsToRemove[i];
            _questManager.DeactivateQuest(quest.Id);
        }

        _extendedQuestManager.ActivateNextQuest(questIds);

        // ToList iterates a snapshot, so changes the calls below make to the active collection do
        // not affect the loop.
        foreach (var quest in _questManager.activeQuestCollection.GetActiveQuests().ToList())
        {
            _questManager.CompleteQuest(quest);
            _questManager.AcceptQuest(quest);
        }

        _popupManager.Hide<CheatPopup>();
        UnityEngine.Object.Destroy(_cutsceneManager.gameObject);
        _loadingManager.LoadMainScene();
    }
}
