using System.Collections.Generic;
using UnityEngine;

namespace com.calnero.quests
{
    /// <summary>
    /// The "Quests" collection: every quest definition.
    /// </summary>
    public class QuestCollection : ScriptableObject
    {
        public List<Quest> Quests = new List<Quest>();

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public Quest FindQuestById(int id)
        {
            return Quests.Find(quest => quest.Id == id);
        }
    }
}
