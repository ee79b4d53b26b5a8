using System.Collections.Generic;
using com.calnero.core.objective;
using com.calnero.requirements;
using Newtonsoft.Json;

namespace com.calnero.quests
{
    /// <summary>
    /// Definition of a quest, read from the quest collection: its tasks and what must hold before
    /// it becomes available. isCompleted and isAccepted follow the player's quest (QuestManager).
    /// </summary>
    public class Quest
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Requirement> Requirements { get; set; } = new List<Requirement>();
        public List<Task> Tasks { get; set; } = new List<Task>();

        [JsonIgnore]
        public bool isCompleted { get; set; }

        [JsonIgnore]
        public bool isAccepted { get; set; }
    }
}
