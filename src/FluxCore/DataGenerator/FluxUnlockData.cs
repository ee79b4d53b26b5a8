using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Saved section "Unlock": one list of unlocked sub types per UnlockType, named after it
    /// (UnlockManager reads the fields by name).
    /// </summary>
    public class FluxUnlockData : SerializableData
    {
        public List<int> Food = new List<int>();
        public List<int> Category = new List<int>();
        public List<int> Feature = new List<int>();
        public List<int> Booster = new List<int>();
        public List<int> Area = new List<int>();
    }
}
