using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Saved section "Skin": unlocked skin indexes and the selected one, by item id.
    /// </summary>
    public class FluxSkinData : SerializableData
    {
        public Dictionary<string, List<int>> unlockInfo = new Dictionary<string, List<int>>();
        public Dictionary<string, int> selectionInfo = new Dictionary<string, int>();
    }
}
