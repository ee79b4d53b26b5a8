/*
 * Chooses idle cutscenes for characters from the "Idles" collection, filtering by character, idle
 * mode, weight, play history and quest state. Initialization waits for the character info and
 * quest managers, loads the collection, takes a snapshot of completed or fully ended quest ids and
 * subscribes to quest refreshes, which mark that snapshot stale. Each lookup filters its matches
 * and then passes them to GetMostPrioritised and GetWeightedRandom to choose one entry.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using com.calnero.managers;
using com.calnero.quests;
using UnityEngine;
using Zenject;

public class IdleManager : BaseManager<IdleManager> {
    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private QuestManager _questManager;

    private IdleCollection _idleCollection;
    private const string CollectionPath = "Idles";

    private bool _questListDirty;
    private List<int> _completedQuests;
    /// <summary>
    /// Rebuilt from the quest manager whenever a refresh has set the dirty flag; otherwise the
    /// stored list is returned.
    /// </summary>
    private List<int> CompletedQuests
    {
        get
        {
            if (_questListDirty)
            {
                _completedQuests = _questManager.activeQuestCollection.GetActiveQuests(activeQuest => activeQuest.IsCompleted() || activeQuest.IsEndedCompletely()).Select(activeQuest => activeQuest.Id).ToList();
            }
            return _completedQuests;
        }
    }

    protected override bool CanInitialize()
    {
        // Initialization waits until both injected managers report ready, because the
        // completed-quest snapshot reads the quest manager.
        return base.CanInitialize() && _characterInfoManager.IsReady() && _questManager.IsReady();
    }
    
    protected override IEnumerator InitializeManager()
    {
        ReadCollection<IdleCollection>(CollectionPath, collection => _idleCollection = collection);
        // Waits for pending asset reads so that the collection is assigned before it is used.
        yield return new WaitWhile(IsWaitingAnyAsset);
        _questManager.QuestRefreshed += OnQuestRefreshed;
        _questListDirty = false;
        _completedQuests = _questManager.activeQuestCollection.GetActiveQuests(activeQuest => activeQuest.IsCompleted() || activeQuest.IsEndedCompletely())
            .Select(activeQuest => activeQuest.Id).ToList();
        SetManagerReady();
    }

    #region Events

    private void OnQuestRefreshed(ActiveQuest activeQuest)
    {
        // Only marks the list stale; it is rebuilt on the next CompletedQuests read.
        _questListDirty = true;
    }
    #endregion

    public bool HasSpawnIdle(int characterId)
    {
        // An entry qualifies when all of its QuestRequirements are completed and none of its
        // QuestNotCompleteRequirements are. Example: requirements [3, 5] with completed [3] leave
        // 5 after Except, so the entry fails.
        return _idleCollection.Idles
            .Where(idleData => idleData.CharacterId == characterId
                && idleData.IdleMode == IdleMode.AlwaysPlayOnSpawn
                && idleData.GetWeight() > 0
                && !idleData.QuestRequirements.Except(CompletedQuests).Any()
                && !idleData.QuestNotCompleteRequirements.Intersect(CompletedQuests).Any())
            .Count() > 0;
    }

    public bool TryFindSpawnIdle(int characterId, out IdleData result)
    {
        result = null;
        var spawnIdles = _idleCollection.Idles
            .Where(idleData => idleData.CharacterId == characterId
                && idleData.IdleMode == IdleMode.AlwaysPlayOnSpawn
                && idleData.GetWeight() > 0
                && !idleData.QuestRequirements.Except(CompletedQuests).Any()
                && !idleData.QuestNotCompleteRequirements.Intersect(CompletedQuests).Any())
            .ToList();

        if (spawnIdles.Count > 0)
        {
            result = spawnIdles.GetMostPrioritised().GetWeightedRandom();
            return true;
        }

        return false;
    }

    public bool TryFindIdleCutscene(int characterId, out IdleData result, List<IdleData> playHistory)
    {
        // lastPlayed stays null unless the latest history entry is NoSuccessiveLoop, and comparing
        // against null excludes nothing.
        var lastPlayed = default(IdleData);
        result = null;
        if (playHistory.Count > 0 && playHistory.Last().IdleMode == IdleMode.NoSuccessiveLoop)
            lastPlayed = playHistory.Last();
        
        // Entries are compared by reference, because IdleData does not override equality.
        // NotFirstLoop entries need a non-empty history, and Once entries already in the history
        // are dropped.
        List<IdleData> cutscenes = _idleCollection.Idles
            .Where(idleData => idleData.CharacterId == characterId
                && idleData.IdleMode != IdleMode.AlwaysPlayOnSpawn
                && idleData != lastPlayed
                && (playHistory.Count > 0 || idleData.IdleMode != IdleMode.NotFirstLoop)
                && idleData.GetWeight() > 0
                && !idleData.QuestRequirements.Except(CompletedQuests).Any()
                && !idleData.QuestNotCompleteRequirements.Intersect(CompletedQuests).Any()
                && !playHistory.Where(historyIdleData => historyIdleData.IdleMode == IdleMode.Once).Contains(idleData))
            .ToList();
        
        if (cutscenes.Count > 0)
        {
            result = cutscenes.GetMostPrioritised().GetWeightedRandom();
            return true;
        }

        return false;
    }

    private void OnDestroy()
    {
        // Unsubscribes from the quest refresh event that was added during initialization.
        base.OnDestroy();
        _questManager.QuestRefreshed -= OnQuestRefreshed;
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }
}
