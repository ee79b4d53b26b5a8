using System.Collections.Generic;
using com.calnero.core.objective;
using Newtonsoft.Json;

namespace com.calnero.quests
{
    /// <summary>
    /// The player's quest: its state and its tasks. Saved as Id, QuestState and the tasks' states;
    /// the definition (questInfo) is linked by QuestManager.
    /// </summary>
    public class ActiveQuest
    {
        public int Id { get; set; }
        public QuestStateType QuestState { get; set; }
        public List<ActiveTask> ActiveTaskList { get; set; } = new List<ActiveTask>();

        [JsonIgnore]
        public Quest questInfo { get; set; }

        /// <summary>
        /// Available or being done (NEW, ACTIVE).
        /// </summary>
        public bool IsRunning()
        {
            return QuestState == QuestStateType.NEW || QuestState == QuestStateType.ACTIVE;
        }

        /// <summary>
        /// Every task is done, the quest is not yet claimed (FINISHED).
        /// </summary>
        public bool IsCompleted()
        {
            return QuestState == QuestStateType.FINISHED;
        }

        /// <summary>
        /// Claimed or passed by (ACCEPTED, REJECTED).
        /// </summary>
        public bool IsEndedCompletely()
        {
            return QuestState == QuestStateType.ACCEPTED || QuestState == QuestStateType.REJECTED;
        }

        /// <summary>
        /// Shown in the tasks list: running or waiting to be claimed.
        /// </summary>
        public bool IsVisible()
        {
            return IsRunning() || IsCompleted();
        }

        /// <summary>
        /// Sets the state and tells QuestManager's subscribers; saving is left to the caller.
        /// </summary>
        public void ChangeState(QuestStateType state)
        {
            QuestState = state;
            QuestManager.Instance.OnQuestStateChanged(this);
        }

        public override string ToString()
        {
            return "Quest " + Id + " (" + QuestState + ")";
        }
    }
}
