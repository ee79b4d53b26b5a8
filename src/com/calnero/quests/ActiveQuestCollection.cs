using System;
using System.Collections.Generic;

namespace com.calnero.quests
{
    /// <summary>
    /// The player's quests: every quest that was activated, in any state.
    /// </summary>
    public class ActiveQuestCollection
    {
        public List<ActiveQuest> ActiveQuestList { get; set; } = new List<ActiveQuest>();

        /// <summary>
        /// Null when the quest was never activated.
        /// </summary>
        public ActiveQuest FindQuestById(int id)
        {
            return ActiveQuestList.Find(quest => quest.Id == id);
        }

        /// <summary>
        /// A new list of the quests that pass filter (all of them without one).
        /// </summary>
        public List<ActiveQuest> GetActiveQuests(Predicate<ActiveQuest> filter = null)
        {
            return filter == null ? new List<ActiveQuest>(ActiveQuestList) : ActiveQuestList.FindAll(filter);
        }
    }
}
