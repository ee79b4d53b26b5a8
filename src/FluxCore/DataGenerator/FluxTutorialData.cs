using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Saved section "Tutorial": finished tutorials by name.
    /// </summary>
    public class FluxTutorialData : SerializableData
    {
        public Dictionary<string, int> tutorialInfo = new Dictionary<string, int>();
    }
}
