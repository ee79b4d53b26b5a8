using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Saved section "Match3Results": the latest results and the tries on the current level.
    /// </summary>
    public class FluxMatch3ResultsData : SerializableData
    {
        public int tryCount;
        public List<FluxMatch3ResultData> results = new List<FluxMatch3ResultData>();
    }
}
