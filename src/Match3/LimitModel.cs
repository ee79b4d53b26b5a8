/*
 * Runtime form of the limit settings, with limits and running counts looked up by drop type or
 * obstacle type. Counts are held per board, per level and per board area.
 */
using System.Collections.Generic;

namespace Match3
{
    public class LimitModel
    {
        public Dictionary<DropType, LimitItem> dropLimits = new Dictionary<DropType, LimitItem>();
        public Dictionary<ObstacleType, LimitItem> obstacleLimits = new Dictionary<ObstacleType, LimitItem>();

        public Dictionary<DropType, int> dropBoardCounts = new Dictionary<DropType, int>();
        public Dictionary<ObstacleType, int> obstacleBoardCounts = new Dictionary<ObstacleType, int>();
        public Dictionary<DropType, int> dropLevelCounts = new Dictionary<DropType, int>();
        public Dictionary<ObstacleType, int> obstacleLevelCounts = new Dictionary<ObstacleType, int>();

        /// <summary>
        /// Two-level maps: an int key first, then a count per type under it.
        /// </summary>
        public Dictionary<int, Dictionary<DropType, int>> dropBoardAreaCounts = new Dictionary<int, Dictionary<DropType, int>>();
        public Dictionary<int, Dictionary<ObstacleType, int>> obstacleBoardAreaCounts = new Dictionary<int, Dictionary<ObstacleType, int>>();
    }

    public class LimitItem
    {
        /// <summary>
        /// No type field here, because the type is the key of the dictionary that holds the item.
        /// </summary>
        public int boardLimit;
        public int levelLimit;
        public int immediateProbability;
    }
}
