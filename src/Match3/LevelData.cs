/*
 * Holds a level's loaded definition: board size, drop set, move limit, booster threshold, limit
 * settings and the lists of squares, gnomes, blocks, portals, tutorials and board areas, which
 * LevelModelFactory turns into a LevelModel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3
{
    #pragma warning disable 0414
    /// <summary>
    /// The lists start empty, not null, so code that iterates them sees zero items when nothing is
    /// added.
    /// </summary>
    [System.Serializable]
    public class LevelData
    {
        public int width;
        public int height;

        public DropSet dropSet;

        public int moveLimit;
        public int activateBoostersAt;
        public LimitData limitData;

        public List<TargetData> targets = new List<TargetData>();
        public List<SquareData> squares = new List<SquareData>();
        public List<GnomeData> gnomes = new List<GnomeData>();
        public List<BlockData> blocks = new List<BlockData>();
        public List<PortalData> portals = new List<PortalData>();
        public List<TutorialData> tutorials = new List<TutorialData>();
        public List<BoardAreaData> boardAreas = new List<BoardAreaData>();
    }
    #pragma warning restore 0414
}
