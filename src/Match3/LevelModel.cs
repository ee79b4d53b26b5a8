/*
 * The runtime state of a level as built by LevelModelFactory. squares maps each SquarePosition
 * hash to its SquareModel, including the ring of None border squares. width and height stay 5
 * until Create copies the level's size, and walls are collected from square obstacles.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class LevelModel
    {
        public DropSet dropSet;
        public int activateBoostersAt;

        public int width = 5;
        public int height = 5;

        public Dictionary<int, SquareModel> squares = new Dictionary<int, SquareModel>();
        public List<GnomeModel> gnomes = new List<GnomeModel>();
        public List<BlockModel> blocks = new List<BlockModel>();
        public List<PortalModel> portals = new List<PortalModel>();
        public List<WallModel> walls = new List<WallModel>();
        public List<CarpetModel> carpets = new List<CarpetModel>();
        public List<TutorialModel> tutorials = new List<TutorialModel>();
        public List<BoardAreaModel> boardAreas = new List<BoardAreaModel>();
    }
}
