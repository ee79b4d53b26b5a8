using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Saved section "Quests": the running quests by id and the completed ones.
    /// </summary>
    public class FluxQuestsData : SerializableData
    {
        public Dictionary<int, object> Quests = new Dictionary<int, object>();
        public Dictionary<string, int> CompletedQuests = new Dictionary<string, int>();
    }
}
