/*
 * Serializable spawn settings for a square: a pattern type with an ordered list of items, each
 * naming an obstacle type and a drop type that defaults to a random color.
 */
using System;
using System.Collections.Generic;

namespace Match3
{
    [Serializable]
    public class SpawnPatternData
    {
        public SpawnPatternType type;
        public List<SpawnPatternItem> patternItems = new List<SpawnPatternItem>();
        public bool isImmediateSpawnAvailable = false;
        public bool isGenerator = false;
    }

    [Serializable]
    public class SpawnPatternItem
    {
        public ObstacleType obstacleType;        
        public DropType dropType = DropType.RandomColor;
    }
}
