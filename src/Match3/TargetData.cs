/*
 * Serializable level goal that pairs a target type with the count to collect.
 */
using System;

namespace Match3
{
    [Serializable]
    public class TargetData
    {
        public TargetType type;
        public int goal;

        public TargetData() { }

        public TargetData(TargetType type, int goal )
        {
            this.type = type;
            this.goal = goal;
        }
    }
}
