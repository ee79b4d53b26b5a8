using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.managers;
using com.calnero.requirements;
using FluxCore;
using FluxCore.DataGenerator;
using Newtonsoft.Json.Linq;
using Zenject;

namespace com.calnero.quests
{
    /// <summary>
    /// Holds the quest definitions (collection "Quests") and the player's quests (flux data
    /// "Quests": Quests keeps the quests not yet ended with their tasks' states, CompletedQuests
    /// the ended ones with their final state). A quest becomes available (NEW) when it is
    /// activated, by id or because all its requirements hold; it is FINISHED when its last task is
    /// done. Every change goes to QuestRefreshed/TaskRefreshed and to the
    /// IQuestSubscriber/ITaskSubscriber objects added with AddDelegate.
    /// </summary>
    public class QuestManager : BaseManager<QuestManager>
    {
        private const string CollectionName = "Quests";
        private const string DataKey = "Quests";

        [Inject] private DataManager _dataManager;
        [Inject] private IRequirementController _requirementController;

        public Action<ActiveQuest> QuestRefreshed;
        public Action<ActiveTask> TaskRefreshed;

        public QuestCollection questCollection { get; private set; }
        public ActiveQuestCollection activeQuestCollection { get; private set; } = new ActiveQuestCollection();

        protected override bool CanInitialize()
        {
            return base.CanInitialize() && _dataManager.IsReady();
        }

        protected override IEnumerator InitializeManager()
        {
            yield return ReadCollection<QuestCollection>(CollectionName, collection => questCollection = collection);
            LoadFluxData();
            SetManagerReady();
        }

        /// <summary>
        /// Makes the quest available (NEW) unless the player already has it.
        /// </summary>
        public void ActivateQuest(Quest quest)
        {
            if (quest == null)
            {
                LogManager.sendLogErrorEvent("Cannot activate a quest that is not in the quest collection", LogPriority.High, nameof(QuestManager), nameof(ActivateQuest));
                return;
            }

            if (activeQuestCollection.FindQuestById(quest.Id) != null)
            {
                return;
            }

            var activeQuest = new ActiveQuest { Id = quest.Id, QuestState = QuestStateType.NEW };
            Link(activeQuest);
            activeQuestCollection.ActiveQuestList.Add(activeQuest);
            Save();
            OnQuestStateChanged(activeQuest);
        }

        /// <summary>
        /// Activates every quest the player does not have yet whose requirements all hold; true
        /// when there was one.
        /// </summary>
        public bool CheckForNewAvailableQuests()
        {
            var available = questCollection.Quests.FindAll(quest =>
                activeQuestCollection.FindQuestById(quest.Id) == null
                && quest.Requirements.TrueForAll(_requirementController.CheckRequirement));
            foreach (var quest in available)
            {
                ActivateQuest(quest);
            }

            return available.Count > 0;
        }

        public List<int> GetNewQuestIds()
        {
            return activeQuestCollection.GetActiveQuests(quest => quest.QuestState == QuestStateType.NEW).Select(quest => quest.Id).ToList();
        }

        /// <summary>
        /// The task is done; with it the last one, its quest is FINISHED.
        /// </summary>
        public void FinishTask(ActiveTask task)
        {
            task.State = TaskState.COMPLETED;
            var quest = task.activeObjective;
            if (quest.ActiveTaskList.TrueForAll(activeTask => activeTask.IsCompleted()))
            {
                quest.ChangeState(QuestStateType.FINISHED);
            }

            Save();
            OnTaskStateChanged(task);
        }

        public void SetTaskState(ActiveTask task, TaskState state)
        {
            task.State = state;
            Save();
            OnTaskStateChanged(task);
        }

        /// <summary>
        /// Marks every task done and the quest FINISHED, without the tasks' events.
        /// </summary>
        public void CompleteQuest(ActiveQuest quest)
        {
            foreach (var task in quest.ActiveTaskList)
            {
                task.State = TaskState.COMPLETED;
            }

            quest.ChangeState(QuestStateType.FINISHED);
            Save();
        }

        public void AcceptQuest(ActiveQuest quest)
        {
            quest.ChangeState(QuestStateType.ACCEPTED);
            Save();
        }

        /// <summary>
        /// Takes the quest from the player, as if it had never been activated.
        /// </summary>
        public void DeactivateQuest(int questId)
        {
            var quest = activeQuestCollection.FindQuestById(questId);
            if (quest == null)
            {
                return;
            }

            activeQuestCollection.ActiveQuestList.Remove(quest);
            if (quest.questInfo != null)
            {
                quest.questInfo.isCompleted = false;
                quest.questInfo.isAccepted = false;
            }

            Save();
        }

        /// <summary>
        /// Called by ActiveQuest.ChangeState: links a quest made elsewhere, updates its
        /// definition's flags and tells the subscribers.
        /// </summary>
        internal void OnQuestStateChanged(ActiveQuest quest)
        {
            if (quest.questInfo == null)
            {
                Link(quest);
            }

            UpdateQuestInfo(quest);
            QuestRefreshed?.Invoke(quest);
            foreach (var subscriber in Subscribers.OfType<IQuestSubscriber>().ToList())
            {
                subscriber.QuestRefreshed(quest);
            }
        }

        /// <summary>
        /// The definition's flags follow the quest: completed once FINISHED, accepted once
        /// ACCEPTED.
        /// </summary>
        private static void UpdateQuestInfo(ActiveQuest quest)
        {
            if (quest.questInfo != null)
            {
                quest.questInfo.isCompleted = quest.QuestState == QuestStateType.FINISHED || quest.QuestState == QuestStateType.ACCEPTED;
                quest.questInfo.isAccepted = quest.QuestState == QuestStateType.ACCEPTED;
            }
        }

        private void OnTaskStateChanged(ActiveTask task)
        {
            TaskRefreshed?.Invoke(task);
            foreach (var subscriber in Subscribers.OfType<ITaskSubscriber>().ToList())
            {
                subscriber.TaskRefreshed(task);
            }
        }

        /// <summary>
        /// Gives the quest its definition and one task per task of the definition, keeping the
        /// states the quest already has for them.
        /// </summary>
        private void Link(ActiveQuest quest)
        {
            quest.questInfo = questCollection.FindQuestById(quest.Id);
            if (quest.questInfo == null)
            {
                LogManager.sendLogErrorEvent("Quest " + quest.Id + " is not in the quest collection", LogPriority.High, nameof(QuestManager), nameof(Link));
                return;
            }

            var states = quest.ActiveTaskList.ToDictionary(task => task.TaskId, task => task.State);
            quest.ActiveTaskList = quest.questInfo.Tasks.Select(task => new ActiveTask
            {
                TaskId = task.Id,
                State = states.ContainsKey(task.Id) ? states[task.Id] : TaskState.START,
                TaskInfo = task,
                activeObjective = quest
            }).ToList();
        }

        protected override void LoadFluxData()
        {
            var data = _dataManager.GetFluxData<FluxQuestsData>(DataKey);
            activeQuestCollection = new ActiveQuestCollection();
            var quests = data.Quests.Values.Select(saved => JToken.FromObject(saved).ToObject<ActiveQuest>())
                .Concat(data.CompletedQuests.Select(ended => new ActiveQuest { Id = int.Parse(ended.Key), QuestState = (QuestStateType)ended.Value }));
            foreach (var quest in quests)
            {
                Link(quest);
                if (quest.questInfo == null)
                {
                    continue;
                }

                if (quest.QuestState == QuestStateType.ACCEPTED)
                {
                    quest.ActiveTaskList.ForEach(task => task.State = TaskState.COMPLETED);
                }

                UpdateQuestInfo(quest);
                activeQuestCollection.ActiveQuestList.Add(quest);
            }
        }

        protected override void SaveFluxData(bool isImmediate)
        {
            var data = _dataManager.GetFluxData<FluxQuestsData>(DataKey);
            data.Quests.Clear();
            data.CompletedQuests.Clear();
            foreach (var quest in activeQuestCollection.ActiveQuestList)
            {
                if (quest.IsEndedCompletely())
                {
                    data.CompletedQuests[quest.Id.ToString()] = (int)quest.QuestState;
                }
                else
                {
                    data.Quests[quest.Id] = quest;
                }
            }

            _dataManager.SyncFluxData(DataKey, data, isImmediate);
        }
    }
}
