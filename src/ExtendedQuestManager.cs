/*
 * Tracks story progress on top of the quest manager: it links story quests to quest definitions,
 * builds per-area and per-episode dependency graphs, and works out the player's active area,
 * active episode and episode completion percentage. Initialization runs once the quest and time
 * managers are ready: it reads the task, quest and episode collections, waits for assets, fills
 * quests, composes graphs and then subscribes to quest and time events. Later quest and task
 * refreshes keep the active area and episode and the percentage up to date, play cutscenes and
 * move on to follower quests or episode completion. Timed tasks use time-manager entries keyed by
 * a shared prefix plus the task id, and onTimeFinish turns a finished entry back into a task id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RSG;
using System;
using com.calnero.core.objective;
using com.calnero.quests;
using FluxCore;
using System.Linq;
using com.calnero.requirements;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using Zenject;
using com.calnero.utils;

/// <summary>
/// Implements ExtendedQuestManager class, extends BaseManager class.
/// </summary>
/// <remarks>
/// The basic structure should call Initialize() method right after the module has been loaded, and 
/// Reload() method when the application comes back from the inactive state, generally after resuming.
/// InitializeManager() is called from inside Load() method and derived class should reimplement it to return
/// an IEnumerator object if it loads some outer files such as map tables.
/// </remarks>
public class ExtendedQuestManager : BaseManager<ExtendedQuestManager>, com.calnero.quests.IQuestSubscriber, ITimeRegister, ISubscriber
{

    [Inject] private LogManager _logManager;
    [Inject] private CutsceneManager _cutsceneManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private PopupManager _popupManager;
    [Inject] private com.calnero.quests.QuestManager _questManager;

    /// <summary>
    /// Story metadata read in InitializeManager; every lookup below reaches these collections, so
    /// they must not be touched before initialization has finished.
    /// </summary>
    private StoryTaskCollection StoryTasks;
    private StoryQuestCollection StoryQuests;
    private EpisodeDataCollection episodeDataCollection;

    private const string TimedTaskPrefix = "TimedTasks_";

    public int ActiveAreaId;
    public int ActiveEpisodeId;

    public int EpisodeCompletePercentage;

    private int ActiveQuestLimit = 5;

    /// <summary>
    /// Keyed by area id. Each graph holds the quest ids of that area, with an edge from a required
    /// quest to the quest that needs it when both share the area.
    /// </summary>
    private Dictionary<int, Graph<int>> AreaQuestGraphs = new Dictionary<int, Graph<int>>();
    /// <summary>
    /// Fixed table filled in ComposeGraphs: the value is the quest id whose completion marks the
    /// keyed area as finished.
    /// </summary>
    public Dictionary<int, int> AreaLastQuest = new Dictionary<int, int>();
    /// <summary>
    /// Same as AreaQuestGraphs but keyed by episode id; an edge is added only when both quests
    /// share the area and the episode.
    /// </summary>
    private Dictionary<int, Graph<int>> EpisodeQuestGraphs = new Dictionary<int, Graph<int>>();
    public Dictionary<int, int> EpisodeLastQuest = new Dictionary<int, int>();

    /// <summary>
    /// Cached result of GetCompletedCutSceneList, reused while isQuestlistDirty is false.
    /// </summary>
    private List<string> _completeCutscenList;
    /// <summary>
    /// Starts true so the first GetCompletedCutSceneList call builds the list; QuestRefreshed and
    /// TaskRefreshed set it back to true.
    /// </summary>
    private bool isQuestlistDirty = true;

    public List<int> CompletedAreas = new List<int>();
    public List<int> CompletedEpisodes = new List<int>();

    public Action<EpisodeData, ActiveQuest> OnEpisodeComplete;
    public Action<EpisodeData, ActiveQuest> OnAreaComplete;
    public Action<int, ActiveQuest> OnActiveAreaChanged;
    public Action<int> OnTimedTaskComplete;
    public Sprite ActiveEpisodeImage;

    #region Base Manager Implementations

    #region Observer Pattern

    /// <summary>
    /// Subscribers are not tracked, so both AddDelegate and RemoveDelegate do nothing.
    /// </summary>
    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    #endregion

    #region Initialization Methods

    /// <summary>
    /// Indactes if manager can initialize.
    /// </summary>
    /// <returns>The initialize.</returns>
    protected override bool CanInitialize()
    {
        // Initialization waits until the quest manager and time manager are ready, because
        // FillQuests and ComposeGraphs read their collections and timers.
        return base.CanInitialize()
        && _questManager.IsReady()
        && _timeManager.IsReady();
    }

    /// <summary>
    /// Implements initialization operations for the manager partially.
    /// </summary>
    protected override IEnumerator InitializeManager()
    {
        // Each ReadCollection call hands its result to a callback that stores it in the matching
        // field.
        yield return ReadCollection<StoryTaskCollection>("StoryTasks", collection => StoryTasks = collection);
        yield return ReadCollection<StoryQuestCollection>("StoryQuests", collection => StoryQuests = collection);
        yield return ReadCollection<EpisodeDataCollection>("Episodes", collection => episodeDataCollection = collection);

        // FillQuests and ComposeGraphs read the three collections, so they run only after
        // IsWaitingAnyAsset returns false.
        yield return new WaitWhile(IsWaitingAnyAsset);

        // Load and initialize the module

        FillQuests();
        // The order matters: FillQuests sets StoryQuest.Quest, ComposeGraphs reads it, and events
        // are subscribed only after the graphs exist. The manager is marked ready last.
        ComposeGraphs();
        Subscribe();
        SetManagerReady();
    }

    #endregion

    #endregion

    #region Concrete Extended Manager Implementations

    /// <summary>
    /// Links each story quest to its quest definition by id. A quest id that is not found leaves
    /// Quest null, and ComposeGraphs logs and skips that entry.
    /// </summary>
    private void FillQuests()
    {
        foreach (StoryQuest s in StoryQuests.StoryQuests)
        {
            s.Quest = _questManager.questCollection.FindQuestById(s.QuestId);
        }

    }

    /// <summary>
    /// Builds the graphs and then works out progress from saved quest state. Completed episodes
    /// have their unfinished quests rejected, running quests have the unfinished quests before them
    /// rejected, and the active area, active episode and completion percentage are set.
    /// </summary>
    private void ComposeGraphs()
    {
        TimerHelper.StartTimer("ExtendedQuest_ComposeGraph");

        foreach (StoryQuest s in StoryQuests.StoryQuests)
        {
            // A graph is created for every area and episode seen, even when the quest itself is
            // missing below.
            if (!AreaQuestGraphs.ContainsKey(s.AreaId))
            {
                AreaQuestGraphs.Add(s.AreaId, new Graph<int>());
            }

            if(!EpisodeQuestGraphs.ContainsKey(s.EpisodeId))
            {
                EpisodeQuestGraphs.Add(s.EpisodeId, new Graph<int>());
            }

            if (s.Quest == null)
            {
                Debug.LogError("ComposeGraphs : Quest with id " + s.QuestId + " is missing. (Check if quest has task defined in it)" + " dependency: "+s.QuestId);
                continue;
            }
            // Only requirements of type QUEST create edges; a quest with no quest requirements
            // becomes a node with no incoming edge in both graphs.
            List<Requirement> reqs = s.Quest.Requirements.FindAll(r => r.Type == RequirementType.QUEST);
            if (reqs.Count == 0)
            {
                AreaQuestGraphs[s.AreaId].Add(s.QuestId);
                EpisodeQuestGraphs[s.EpisodeId].Add(s.QuestId);
            }
            else
            {
                foreach (Requirement r in reqs)
                {
                    // A requirement from another area adds no edge, so each area graph stays
                    // within its area. For example, if quest 50 in area 2 requires quest 40 in
                    // area 1, no edge is added for it.
                    if (StoryQuests.GetStoryQuestByQuestId(s.QuestId).AreaId == StoryQuests.GetStoryQuestByQuestId(r.Value).AreaId)
                    {
                        AreaQuestGraphs[s.AreaId].Add(r.Value, s.QuestId);
                        if (StoryQuests.GetStoryQuestByQuestId(s.QuestId).EpisodeId == StoryQuests.GetStoryQuestByQuestId(r.Value).EpisodeId)
                        {
                            EpisodeQuestGraphs[s.EpisodeId].Add(r.Value,s.QuestId);
                        }
                    }
                }
            }
        }

        // Episode last-area quest mapping

        AreaLastQuest[1] = 40;
        AreaLastQuest[2] = 73;
        AreaLastQuest[3] = 155;
        AreaLastQuest[4] = 181;

        EpisodeLastQuest[6] = 40;
        EpisodeLastQuest[7] = 51;
        EpisodeLastQuest[8] = 62;
        EpisodeLastQuest[9] = 73;
        EpisodeLastQuest[33] = 103;
        EpisodeLastQuest[34] = 121;
        EpisodeLastQuest[35] = 137;
        EpisodeLastQuest[36] = 155;
        EpisodeLastQuest[37] = 180;
        EpisodeLastQuest[56] = 206;
        EpisodeLastQuest[57] = 181;

        // Find defined episode and area of player

        ActiveQuest q;
        // Each episode whose last quest is completed or fully ended goes into CompletedEpisodes.
        // ActiveEpisodeId ends up as the last such episode in dictionary enumeration order.
        foreach (KeyValuePair<int,int> ep in EpisodeLastQuest){
            q = _questManager.activeQuestCollection.FindQuestById(ep.Value);
            if(q != null)
            {
                if (q.IsCompleted() || q.IsEndedCompletely())
                {
                    CompletedEpisodes.Add(ep.Key);
                    ActiveEpisodeId = ep.Key;
                    // Every quest node of a finished episode that is still unfinished is rejected.
                    // Quests with no saved state are first added to the active list so they can be
                    // rejected too.
                    foreach(int nodeId in EpisodeQuestGraphs[ep.Key].UnorderedNodeList())
                    {
                        ActiveQuest aq = _questManager.activeQuestCollection.FindQuestById(nodeId);
                        if (aq == null)
                        {
                            aq = new ActiveQuest { Id = nodeId };
                            _questManager.activeQuestCollection.ActiveQuestList.Add(aq);
                        }
                        if (!aq.IsCompleted() && !aq.IsEndedCompletely())
                        {
                            aq.ChangeState(QuestStateType.REJECTED);
                        }
                    }
                }

            }
        }
        // Areas follow the same rule as episodes but no quests are rejected here.
        foreach (KeyValuePair<int, int> ar in AreaLastQuest)
        {
            q = _questManager.activeQuestCollection.FindQuestById(ar.Value);
            if (q != null)
            {
                if (q.IsCompleted() || q.IsEndedCompletely())
                {
                    CompletedAreas.Add(ar.Key);
                    ActiveAreaId = ar.Key;
                }

            }
        }

        // For each running quest, the quests that ListToRoot returns from its episode graph are
        // gathered if they are unfinished, so older branches left open are closed.
        List<ActiveQuest> q1 = _questManager.activeQuestCollection.GetActiveQuests(activeQuest => activeQuest.IsRunning());
        List<ActiveQuest> q2 = new List<ActiveQuest>();
        foreach (ActiveQuest a in q1)
        {
            // Skips a running quest that an earlier quest's trace already collected.
            if (q2.Contains(a)) continue;
            
            StoryQuest s = StoryQuests.GetStoryQuestByQuestId(a.Id);

            // Indexing EpisodeQuestGraphs needs a story quest entry for every running quest id.
            List<int> backQueue = EpisodeQuestGraphs[s.EpisodeId].ListToRoot(a.Id);
            foreach(int bq in backQueue)
            {
                ActiveQuest aq = _questManager.activeQuestCollection.FindQuestById(bq);
                if (aq == null)
                {
                    aq = new ActiveQuest { Id = bq };
                    _questManager.activeQuestCollection.ActiveQuestList.Add(aq);
                }
                if (!aq.IsCompleted() && !aq.IsEndedCompletely())
                {
                    q2.Add(aq);
                }
            }

        }

        // Rejection is deferred until all traces are collected and runs over a copy of q2.
        foreach (ActiveQuest aq in q2.ToList())
        {
            aq.ChangeState(QuestStateType.REJECTED);
        }

        // A running quest decides the active area and episode directly. Without one, the first
        // area and first episode not marked complete are used and a warning is logged.
        ActiveQuest active = _questManager.activeQuestCollection.ActiveQuestList.Find(runningQuest => runningQuest.IsRunning());

        if (active != null)
        {
            ActiveAreaId = StoryQuests.GetStoryQuestByQuestId(active.Id).AreaId;
            ActiveEpisodeId = StoryQuests.GetStoryQuestByQuestId(active.Id).EpisodeId;
        }
        else
        {
            foreach (KeyValuePair<int, Graph<int>> ar in AreaQuestGraphs)
            {
                if (!CompletedAreas.Contains(ar.Key))
                {
                    ActiveAreaId = ar.Key;
                    break;
                }
            }
            foreach (KeyValuePair<int, Graph<int>> ep in EpisodeQuestGraphs)
            {
                if (!CompletedEpisodes.Contains(ep.Key))
                {
                    ActiveEpisodeId = ep.Key;
                    break;
                }
            }

            LogManager.sendLogWarningEvent("Could not find any Quest for episode and area reference", LogPriority.Business, "ExtendedQuestManager", "ComposeGraphs");
        }

        // Calculate Completed Percentage of current episode

        EpisodeCompletePercentage = 0;
        // Only set when both ids are non-zero. It sums the Percentage of each task in fully ended
        // quests of the active area and episode. For example, two ended quests with tasks worth
        // 10+15 and 25 give 50.
        if (ActiveAreaId != 0 && ActiveEpisodeId != 0)
        {
            foreach(KeyValuePair<int,StoryQuest> sq in StoryQuests.GetStoryQuestsByEpisode(ActiveAreaId, ActiveEpisodeId))
            {
                ActiveQuest aq = _questManager.activeQuestCollection.FindQuestById(sq.Key);
                if (aq == null) continue;
                if (aq.IsEndedCompletely())
                {
                    foreach(Task t in aq.questInfo.Tasks)
                    {
                        EpisodeCompletePercentage += StoryTasks.getStoryTaskByTaskId(t.Id).Percentage;
                    }
                }
            }

            SetActiveEpisodeImage();
        }

        TimerHelper.EndTimer("ExtendedQuest_ComposeGraph");
    }

    /// <summary>
    /// Loads the sprite for the active episode asynchronously from the "episode_images" bundle.
    /// ActiveEpisodeImage keeps its old value until the callback runs.
    /// </summary>
    private void SetActiveEpisodeImage ()
    {
        var episodeImageAssetPath = "episode_image_" + GetEpisodeById(ActiveEpisodeId).id;
        LoadAsset<Sprite>("episode_images", episodeImageAssetPath, sprite => { ActiveEpisodeImage = sprite; });
    }

    /// <summary>
    /// Builds the cutscene ids for the quests from GetBackTraceQuests, in that order. Within each
    /// quest, tasks are sorted by Order and each task adds its pre, time start, time up and post
    /// scenes, skipping empty ids. Duplicates are kept.
    /// </summary>
    public List<string> GetBackTraceCutScenes(int questId,bool incLudeSelf = true)
    {
        List<int> backTrace = GetBackTraceQuests(questId, incLudeSelf);
        List<string> ret = new List<string>();
        foreach (int id in backTrace)
        {
            Quest q = _questManager.questCollection.FindQuestById(id);
            foreach (Task t in q.Tasks.OrderBy(t => t.Order))
            {
                if (!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(t.Id).PreSceneId))
                {
                    ret.Add(StoryTasks.getStoryTaskByTaskId(t.Id).PreSceneId);
                }
                if (!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(t.Id).TimeStartSceneId))
                {
                    ret.Add(StoryTasks.getStoryTaskByTaskId(t.Id).TimeStartSceneId);
                }
                if (!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(t.Id).TimeUpSceneId))
                {
                    ret.Add(StoryTasks.getStoryTaskByTaskId(t.Id).TimeUpSceneId);
                }

                if (!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(t.Id).PostSceneId))
                {
                    ret.Add(StoryTasks.getStoryTaskByTaskId(t.Id).PostSceneId);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Lists the quests leading up to questId. For every area with a lower id than the quest's
    /// area, it adds ListToRoot of that area's last quest and then the last quest itself, and
    /// finally adds ListToRoot within the quest's own area. For a quest in area 3 this covers areas
    /// 1 and 2 first. Every such lower area needs an AreaLastQuest entry, or the indexer throws.
    /// </summary>
    public List<int> GetBackTraceQuests(int questId, bool incLudeSelf = true)
    {
        StoryQuest s = StoryQuests.GetStoryQuestByQuestId(questId);
        List<int> ret = new List<int>();
        foreach (KeyValuePair<int, Graph<int>> q in AreaQuestGraphs)
        {
            if (q.Key < s.AreaId)
            {
                ret.AddRange(q.Value.ListToRoot(AreaLastQuest[q.Key]));
                ret.Add(AreaLastQuest[q.Key]);
            }
        }
        ret.AddRange(AreaQuestGraphs[s.AreaId].ListToRoot(questId));
        // GetBackTraceCutScenes passes false here when the quest's own scenes are handled
        // separately, as for running quests.
        if (incLudeSelf)
            ret.Add(questId);
        return ret;
    }

    /// <summary>
    /// Returns the timer's begin date plus its duration; for a 150-second timer this is beginDate
    /// plus 150 seconds. A task that is not STARTED, or one with no timer entry, gets the current
    /// local time instead, so the countdown reads as already finished.
    /// </summary>
    public DateTime GetCountdownFinishTimeOfTask(ActiveTask activeTask)
    {
        if (activeTask.State != TaskState.STARTED) {
            Debug.LogError(activeTask + " task not in Countdown");
            return System.DateTime.Now;
        }

        // Timer keys are the prefix plus the task id, so task 42 uses "TimedTasks_42". The same
        // key is built in StartQuestTimer, IsAnyTimedTaskRunning and onTimeFinish.
        ActiveTimeEntry aTime = _timeManager.getActiveEntry(gameObject, TimedTaskPrefix + activeTask.TaskId);
        if (aTime == null)
        {
            return System.DateTime.Now;
        }
        return aTime.beginDate.AddSeconds(aTime.durationSeconds);
    }

    /// <summary>
    /// True as soon as any task of any active quest still has a timer entry, whatever its state.
    /// </summary>
    public bool IsAnyTimedTaskRunning()
    {
        foreach(var q in _questManager.activeQuestCollection.ActiveQuestList)
        {
            foreach(var t in q.ActiveTaskList)
            {
                if (_timeManager.activeEntryExists(gameObject, TimedTaskPrefix + t.TaskId))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Catches a countdown that ended without onTimeFinish handling it: a STARTED task with no
    /// timer entry left is moved to COUNTDOWNPASSED. Tasks in other states are left alone.
    /// </summary>
    public void RefreshTimedTaskStatus(ActiveTask activeTask)
    {
        if(activeTask.State == TaskState.STARTED)
        {
            ActiveTimeEntry aTime = _timeManager.getActiveEntry(gameObject, TimedTaskPrefix + activeTask.TaskId);
            if (aTime == null)
            {
                SetTaskState(activeTask, TaskState.COUNTDOWNPASSED);
            }
        }
    }

    /// <summary>
    /// Explicit ids are activated one by one and the result is always true. A null or empty list
    /// falls back to the quest manager's own check for newly available quests, whose result is
    /// returned.
    /// </summary>
    public bool ActivateNextQuest(List<int> ids = null)
    {
        if(ids != null && ids.Count > 0)
        {
            foreach(int i in ids)
            {
                _questManager.ActivateQuest(_questManager.questCollection.FindQuestById(i));
            }
            return true;
        }

        return _questManager.CheckForNewAvailableQuests();
    }

    public void CompleteTask(ActiveTask task)
    {
        _questManager.FinishTask(task);
    }

    public void SetTaskState(ActiveTask task, TaskState state)
    {
        _questManager.SetTaskState(task, state);
    }

    /// <summary>
    /// Returns the unfinished task with the lowest Order. First throws when every task is
    /// completed.
    /// </summary>
    public ActiveTask GetActiveTask(ActiveQuest activeQuest)
    {
        return activeQuest.ActiveTaskList.FindAll(t => !t.IsCompleted()).OrderBy(t => t.TaskInfo.Order).First();
    }
    /// <summary>
    /// Returns the completed task with the highest Order. Last throws when no task is completed.
    /// </summary>
    public ActiveTask GetLastCompletedTask(ActiveQuest activeQuest)
    {
        return activeQuest.ActiveTaskList.FindAll(t => t.IsCompleted()).OrderBy(t => t.TaskInfo.Order).Last();
    }

    /// <summary>
    /// Starts the timer before setting STARTED, so the task never shows as started without a timer.
    /// The callback runs after the time start cutscene resolves, or right away when the task has
    /// none.
    /// </summary>
    public void StartQuestTimer(ActiveTask activeTask, Action afterTimeStartScene)
    {
        StoryTask s = StoryTasks.getStoryTaskByTaskId(activeTask.TaskInfo.Id);
        // The wait parameter is in minutes and is turned into seconds, so 2.5 gives 150 seconds.
        // float.Parse uses the invariant culture and throws if the parameter is missing or
        // unreadable.
        float seconds = float.Parse(activeTask.TaskInfo.TaskParameters.Find(taskParameter => taskParameter.Key == PayXStarWaitYMinute.YParameterName).Value, System.Globalization.CultureInfo.InvariantCulture) * 60;

        _timeManager.startTimeEntry(gameObject, TimedTaskPrefix + activeTask.TaskId, seconds, false);

        SetTaskState(activeTask, TaskState.STARTED);
        if (!string.IsNullOrEmpty(s.TimeStartSceneId))
        {
            _cutsceneManager.PlayCutsceneByName(s.TimeStartSceneId).Then(() => {
                afterTimeStartScene();
            });
        }
        else
        {
            afterTimeStartScene();
        }
    }

    /// <summary>
    /// Marks the quest ACCEPTED and saves the quest manager's state at once.
    /// </summary>
    public void AcceptQuest(ActiveQuest q)
    {
        q.ChangeState(QuestStateType.ACCEPTED);
        _questManager.Save();
    }

    public List<ActiveQuest> GetActiveQuests()
    {
        return _questManager.activeQuestCollection.ActiveQuestList;
    }

    /// <summary>
    /// These filtered overloads build a new list with FindAll. The params overload wraps its array
    /// in a list and reuses the list overload.
    /// </summary>
    public List<ActiveQuest> GetActiveQuests(QuestStateType state)
    {
        return _questManager.activeQuestCollection.ActiveQuestList.FindAll(q => q.QuestState == state);
    }

    public List<ActiveQuest> GetActiveQuests(List<QuestStateType> states)
    {
        return _questManager.activeQuestCollection.ActiveQuestList.FindAll(q => states.Contains(q.QuestState));
    }

    public List<ActiveQuest> GetActiveQuests(params QuestStateType[] states)
    {
        return GetActiveQuests(new List<QuestStateType>(states));
    }

    public List<ActiveQuest> GetActiveQuests(Predicate<ActiveQuest> filter)
    {
        return _questManager.activeQuestCollection.GetActiveQuests(filter);
    }


    /// <summary>
    /// Returns the cutscene ids the player has already reached, rebuilt only when a quest or task
    /// refresh has marked the cache dirty. Running quests contribute the scenes before them plus
    /// the scenes of their own tasks up to the first one not completed. Completed quests that no
    /// running quest's trace already covers contribute their full trace.
    /// </summary>
    public List<string> GetCompletedCutSceneList()
    {
        if (!isQuestlistDirty) { return _completeCutscenList; }
        
        // Starts from every completed or fully ended quest id. Ids covered by a running quest's
        // trace are removed below so they are not processed twice.
        List<int> z = _questManager.activeQuestCollection.ActiveQuestList.FindAll(q => q.IsCompleted() || q.IsEndedCompletely()).Select(q1 => q1.Id).ToList();

        List<string> scenes = new List<string>();
        List<ActiveQuest> runningList = _questManager.activeQuestCollection.ActiveQuestList.FindAll(q => q.IsRunning());

        foreach(ActiveQuest running in runningList)
        {

            foreach (int level in GetBackTraceQuests(running.Id))
            {
                if (z.Contains(level))
                    z.Remove(level);
            }

            List<string> cutScenes = GetBackTraceCutScenes(running.Id, false);
            // When the last scene of a trace is already present, the whole trace is skipped on the
            // assumption that earlier scenes were added with it. Otherwise only missing ids are
            // appended.
            if (cutScenes.Count > 0 && !scenes.Contains(cutScenes.Last()))
            {
                foreach (string sceneId in cutScenes)
                {
                    if (!scenes.Contains(sceneId))
                        scenes.Add(sceneId);
                }
            }
            // Tasks are walked in Order, and the loop stops at the first task that is not
            // completed, after adding that task's pre scene and any timed scenes. Scenes here are
            // appended without a duplicate check.
            foreach (ActiveTask t in running.ActiveTaskList.OrderBy(t => t.TaskInfo.Order))
            {
               
                if (!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(t.TaskId).PreSceneId))
                {
                    scenes.Add(StoryTasks.getStoryTaskByTaskId(t.TaskId).PreSceneId);
                }

                // Type 2 tasks are treated as timed. One in any other state stops the walk before
                // its post scene.
                if (t.TaskInfo.Type == 2)
                {
                    // A started timed task adds only its time start scene. A completed one also
                    // adds its time up scene.
                    if (t.State == TaskState.STARTED)
                    {
                        if (!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(t.TaskId).TimeStartSceneId))
                        {
                            scenes.Add(StoryTasks.getStoryTaskByTaskId(t.TaskId).TimeStartSceneId);
                        }
                    }
                    else if (t.State == TaskState.COUNTDOWNPASSED || t.State == TaskState.COMPLETED)
                    {
                        if (!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(t.TaskId).TimeStartSceneId))
                        {
                            scenes.Add(StoryTasks.getStoryTaskByTaskId(t.TaskId).TimeStartSceneId);
                        }
                        if (!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(t.TaskId).TimeUpSceneId))
                        {
                            scenes.Add(StoryTasks.getStoryTaskByTaskId(t.TaskId).TimeUpSceneId);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                if (t.State == TaskState.COMPLETED)
                {
                    if (!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(t.TaskId).PostSceneId))
                    {
                        scenes.Add(StoryTasks.getStoryTaskByTaskId(t.TaskId).PostSceneId);
                    }
                }
                else
                {
                    break;
                }
            }
        }
        // Completed quests left over, such as those on a branch no running quest traces through,
        // add their own scenes as well.
        if(z.Count > 0)
        {
            foreach(int id in z)
            {
                List<string> cutScenes = GetBackTraceCutScenes(id, true);
                if (cutScenes.Count > 0 && !scenes.Contains(cutScenes.Last()))
                {
                    foreach (string sceneId in cutScenes)
                    {
                        if (!scenes.Contains(sceneId))
                            scenes.Add(sceneId);
                    }
                }
            }
        }
        isQuestlistDirty = false;
        _completeCutscenList = scenes;
        return scenes;
    }

    #endregion

    /// <summary>
    /// Any quest change invalidates the cutscene cache.
    /// </summary>
    public void QuestRefreshed(ActiveQuest quest)
    {
        
        isQuestlistDirty = true;
        switch (quest.QuestState)
        {
            // Active quest represents the main quest, not a side quest, so we decide here which episode is going on
            case QuestStateType.ACTIVE:
                // Visulalize Story

                StoryQuest s = StoryQuests.GetStoryQuestByQuestId(quest.Id);
                // Switching to a quest in another area updates ActiveAreaId and notifies
                // OnActiveAreaChanged. A new episode reloads the episode image.
                if (ActiveAreaId != s.AreaId)
                {
                    ActiveAreaId = s.AreaId;
                    if (OnActiveAreaChanged != null)
                        OnActiveAreaChanged(ActiveAreaId, quest);
                }
                if (ActiveEpisodeId != s.EpisodeId)
                {
                    ActiveEpisodeId = s.EpisodeId;
                    SetActiveEpisodeImage();
                }

                // The lowest-Order task is the quest's opening task: it is logged and its pre
                // scene is played. First throws if the quest has no tasks.
                ActiveTask t = quest.ActiveTaskList.OrderBy(a => a.TaskInfo.Order).ToList().First();
                if (t != null)
                {
                    _logManager.logAction(200200, t.TaskId);
                    StoryTask st = StoryTasks.getStoryTaskByTaskId(t.TaskInfo.Id);

                    if (!string.IsNullOrEmpty(st.PreSceneId))
                    {
                        _cutsceneManager.PlayCutsceneByName(st.PreSceneId);
                    }
                }
                break;
            // Means Player finished quest but we are not in that story anymore (still we are talking about episode)
            case QuestStateType.ACCEPTED:
                // Adds the Percentage of every task of the accepted quest to the running total.
                // For example, tasks worth 20 and 30 raise 40 to 90. This total is checked against
                // 100 when a quest's last task completes.
                List<ActiveTask> atl = quest.ActiveTaskList;
                foreach(ActiveTask aa in atl.OrderBy(a => a.TaskInfo.Order))
                {
                    EpisodeCompletePercentage += StoryTasks.getStoryTaskByTaskId(aa.TaskId).Percentage;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reacts to task changes. Only COMPLETED does anything: it plays the post scene if there is
    /// one and then either opens the next task, completes the episode, or activates the follower
    /// quests.
    /// </summary>
    public void TaskRefreshed(ActiveTask task)
    {
        isQuestlistDirty = true;

        switch (task.State)
        {
            case TaskState.START:
                // Should not occur so we are bypassing this state
                break;
            case TaskState.COMPLETED:
                StoryTask s = StoryTasks.getStoryTaskByTaskId(task.TaskInfo.Id);
                if(!string.IsNullOrEmpty(s.PostSceneId))
                {
                    _cutsceneManager.PlayCutsceneByName(s.PostSceneId).Then(() => {

                        // The next task is the one with Order + 1, searched only while the count
                        // exceeds Order + 1. With three tasks ordered 0, 1 and 2, finishing order
                        // 1 opens order 2, while finishing order 2 ends the quest.
                        if (task.activeObjective.ActiveTaskList.Count > (task.TaskInfo.Order + 1))
                        {
                            ActiveTask next = task.activeObjective.ActiveTaskList.Find(t => t.TaskInfo.Order == (task.TaskInfo.Order + 1));
                            if (next != null)
                            {
                                _logManager.logAction(200200, next.TaskId);
                                StoryTask nexts = StoryTasks.getStoryTaskByTaskId(next.TaskInfo.Id);
                                if (!string.IsNullOrEmpty(nexts.PreSceneId))
                                {
                                    _cutsceneManager.PlayCutsceneByName(nexts.PreSceneId);
                                }
                            }
                        }
                        else
                        {
                            // At the end of a quest, a total of 100 or more completes the episode.
                            // Otherwise the story quest's follower quests are activated, or the
                            // general check runs if there are none.
                            if (EpisodeCompletePercentage >= 100)
                            {

                                CompleteEpisode(task.activeObjective);
                            }
                            else
                            {
                                ActivateNextQuest(StoryQuests.GetStoryQuestByQuestId(task.activeObjective.Id).FollowerQuests);
                            }
                        }
                    });
                }
                else
                {
                    // This is the same next-step logic as inside the post-scene callback, run at
                    // once when the task has no post scene.
                    if (task.activeObjective.ActiveTaskList.Count > (task.TaskInfo.Order + 1))
                    {
                        ActiveTask next = task.activeObjective.ActiveTaskList.Find(t => t.TaskInfo.Order == (task.TaskInfo.Order + 1));
                        if (next != null)
                        {
                            StoryTask nexts = StoryTasks.getStoryTaskByTaskId(next.TaskInfo.Id);
                            _logManager.logAction(200200, next.TaskId);

                            if (!string.IsNullOrEmpty(nexts.PreSceneId))
                            {
                                _cutsceneManager.PlayCutsceneByName(nexts.PreSceneId);
                            }
                        }
                    }
                    else
                    {
                        if (EpisodeCompletePercentage >= 100)
                        {

                            CompleteEpisode(task.activeObjective);
                        }
                        else
                        {
                            ActivateNextQuest(StoryQuests.GetStoryQuestByQuestId(task.activeObjective.Id).FollowerQuests);
                        }
                    }
                }
                break;
            case TaskState.FAILED:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fires at most one completion event. A quest that is an area's last quest fires
    /// OnAreaComplete; otherwise an episode's last quest fires OnEpisodeComplete. When neither
    /// fires, including when the event has no handler, the general quest check runs instead.
    /// </summary>
    void CompleteEpisode(ActiveQuest _quest)
    {
        bool done = false;
        bool lastQuest = false;
        // lastQuest becomes true if any episode's last quest definition is neither accepted nor
        // completed. Only then is the percentage reset to 0 before the event fires.
        foreach (KeyValuePair<int, int> ep in EpisodeLastQuest)
        {
            Quest q = _questManager.questCollection.FindQuestById(ep.Value);
            if (!q.isAccepted && !q.isCompleted)
            {
                lastQuest = true;
                break;
            }
        }

        if (AreaLastQuest.ContainsValue(_quest.Id) && OnAreaComplete != null)
        {
            done = true;
            if (lastQuest)
            {
                EpisodeCompletePercentage = 0;
            }
            OnAreaComplete(episodeDataCollection.GetEpisodeById(ActiveEpisodeId), _quest);
        }
            
        if (EpisodeLastQuest.ContainsValue(_quest.Id) && !done && OnEpisodeComplete != null)
        {
            done = true;
            if (lastQuest)
            {
                EpisodeCompletePercentage = 0;
            }
            OnEpisodeComplete(episodeDataCollection.GetEpisodeById(ActiveEpisodeId), _quest);
        }

        if (!done)
        {
            ActivateNextQuest();
        }

    }

    #region Subscribe 

    /// <summary>
    /// Registers for task refreshes and for quest and time callbacks. CancelSubscription removes
    /// the same three, so the two calls must be paired to avoid double handling.
    /// </summary>
    public void Subscribe()
    {
        _questManager.TaskRefreshed += TaskRefreshed;
        _questManager.AddDelegate(this);
        _timeManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        _questManager.TaskRefreshed -= TaskRefreshed;
        _questManager.RemoveDelegate(this);
        _timeManager.RemoveDelegate(this);
    }

    #endregion 

    /// <summary>
    /// Handles a finished timer whose key contains the timed-task prefix; other keys are ignored.
    /// The rest of the key must parse as an integer task id, or int.Parse throws.
    /// </summary>
    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        if (subscribeKey.Contains(TimedTaskPrefix))
        {
            int taskId = int.Parse(subscribeKey.Replace(TimedTaskPrefix, string.Empty));

            if (OnTimedTaskComplete != null)
            {
                OnTimedTaskComplete(taskId);
            }

            StoryTask st = StoryTasks.getStoryTaskByTaskId(taskId);
            if (!string.IsNullOrEmpty(st.TimeUpSceneId))
            {
                // The time up scene must not interrupt what is on screen. It is chained after the
                // running cutscene's completion, or queued as a popup behind an open popup, and
                // played at once otherwise.
                if (_cutsceneManager.IsAnyCutsceneRunning())
                {
                    Debug.Log(st.TimeUpSceneId + " mevcut cutscene bitince oynatılacak.");
                    _cutsceneManager.currentCutscene.OnComplete.Then(() => {
                        return _cutsceneManager.PlayCutsceneByName(st.TimeUpSceneId);
                    });
                }
                else if (_popupManager.IsAnyPopupOpen())
                {
                    Debug.Log(st.TimeUpSceneId + " mevcut popup kapatılınca oynayacak.");
                    _popupManager.Queue<CutsceneQueuePopup>(null, null, st.TimeUpSceneId);
                }
                else
                {
                    _cutsceneManager.PlayCutsceneByName(st.TimeUpSceneId);
                }
            }
        }
    }

    /// <summary>
    /// Returns whatever the episode collection finds for the id, without any check of its own.
    /// </summary>
    public EpisodeData GetEpisodeById(int episodeId)
    {
        EpisodeData e = episodeDataCollection.GetEpisodeById(episodeId);
        return e;
    }

    /// <summary>
    /// Returns a new list sorted by episode id, so callers can change it without touching the
    /// collection.
    /// </summary>
    public List<EpisodeData> GetEpisodeList()
    {
        return episodeDataCollection.episodeList.OrderBy(a => a.id).ToList();
    }
}
