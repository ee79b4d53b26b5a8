using com.calnero.quests;
using Newtonsoft.Json;

namespace com.calnero.core.objective
{
    /// <summary>
    /// The player's progress on one task of an active quest. Only TaskId and State are saved; the
    /// definition and the quest are linked again when the quests are read.
    /// </summary>
    public class ActiveTask
    {
        public int TaskId { get; set; }
        public TaskState State { get; set; }

        [JsonIgnore]
        public Task TaskInfo { get; set; }

        [JsonIgnore]
        public ActiveQuest activeObjective { get; set; }

        public bool IsCompleted()
        {
            return State == TaskState.COMPLETED;
        }

        public override string ToString()
        {
            return "Task " + TaskId + " (" + State + ")";
        }
    }
}
