/*
 * Serializable limit settings for drops and obstacles, one entry per type, each holding a board
 * limit, a level limit and an immediate probability.
 */
using System;
using System.Collections.Generic;

namespace Match3
{
    [System.Serializable]
    public class LimitData
    {
        public List<DropLimitItemData> dropLimits = new List<DropLimitItemData>();
        public List<ObstacleLimitItemData> obstacleLimits = new List<ObstacleLimitItemData>();
    }

    [System.Serializable]
    public class DropLimitItemData
    {
        public DropType dropType;
        public int boardLimit;
        public int levelLimit;
        public int immediateProbability;

        /// <summary>
        /// True only when all three numbers are zero; the type field is not checked.
        /// </summary>
        public bool IsDefault()
        {
            return boardLimit == 0 && levelLimit == 0 && immediateProbability == 0;
        }

        /// <summary>
        /// Zeroes the three numbers, after which IsDefault returns true; the type is kept.
        /// </summary>
        public void Clear()
        {
            boardLimit = 0;
            levelLimit = 0;
            immediateProbability = 0;
        }
    }

    [System.Serializable]
    public class ObstacleLimitItemData
    {
        public ObstacleType obstacleType;
        public int boardLimit;
        public int levelLimit;
        public int immediateProbability;

        /// <summary>
        /// Same rule as DropLimitItemData.IsDefault, applied to an obstacle type.
        /// </summary>
        public bool IsDefault()
        {
            return boardLimit == 0 && levelLimit == 0 && immediateProbability == 0;
        }

        public void Clear()
        {
            boardLimit = 0;
            levelLimit = 0;
            immediateProbability = 0;
        }
    }
}
