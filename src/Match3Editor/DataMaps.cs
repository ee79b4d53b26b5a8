/*
 * Holds static lookup tables for the editor: the board layer each obstacle type sits on, the cells
 * each gnome shape covers around its anchor cell, a fixed 2x2 offset set, and the rich-text color
 * names for drop markers. Every member is static, so nothing depends on an instance of this
 * component.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;

namespace Match3Editor
{
    public class DataMaps:MonoBehaviour
    {
        /// <summary>
        /// Each numbered variant of a family shares that family's layer; for example, Box1 to Box5
        /// all map to Top, and None maps to Grid. A type with no entry here makes an indexer lookup
        /// throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<ObstacleType, Layer> ObstacleLayerMap = new Dictionary<ObstacleType, Layer>()
        {
            {ObstacleType.None, Layer.Grid},
            {ObstacleType.Biscuit1, Layer.Floor},
            {ObstacleType.Biscuit2, Layer.Floor},
            {ObstacleType.Biscuit3, Layer.Floor},
            {ObstacleType.Box1, Layer.Top},
            {ObstacleType.Box2, Layer.Top},
            {ObstacleType.Box3, Layer.Top},
            {ObstacleType.Box4, Layer.Top},
            {ObstacleType.Box5, Layer.Top},
            {ObstacleType.Honey1, Layer.UpperDrop},
            {ObstacleType.Honey2, Layer.UpperDrop},
            {ObstacleType.Honey3, Layer.UpperDrop},
            {ObstacleType.Honey4, Layer.UpperDrop},
            {ObstacleType.Honey5, Layer.UpperDrop},
            {ObstacleType.Honey6, Layer.UpperDrop},
            {ObstacleType.Chain1, Layer.Top},
            {ObstacleType.Chain2, Layer.Top},
            {ObstacleType.Coconut1, Layer.Drop},
            {ObstacleType.Coconut2, Layer.Drop},
            {ObstacleType.Coconut3, Layer.Drop},
            {ObstacleType.Candle1, Layer.Drop},
            {ObstacleType.Candle2, Layer.Drop},
            {ObstacleType.Stone1, Layer.Drop},
            {ObstacleType.Stone2, Layer.Drop},
            {ObstacleType.Stone3, Layer.Drop},
            {ObstacleType.IceCube1, Layer.UpperDrop},
            {ObstacleType.IceCube2, Layer.UpperDrop},
            {ObstacleType.BreadsterDouble1, Layer.Drop},
            {ObstacleType.BreadsterDouble2, Layer.Drop},
            {ObstacleType.BreadsterSingle, Layer.Drop},
            {ObstacleType.IceCream1, Layer.Drop},
            {ObstacleType.Jam1, Layer.UpperDrop},
            {ObstacleType.WallLeft, Layer.Wall},
            {ObstacleType.WallRight, Layer.Wall},
            {ObstacleType.WallUp, Layer.Wall},
            {ObstacleType.WallDown, Layer.Wall},
            {ObstacleType.Carpet1, Layer.Floor},
            
            {ObstacleType.Garland1, Layer.Top},
            {ObstacleType.Garland2, Layer.Top},
            {ObstacleType.Garland3, Layer.Top},
            {ObstacleType.Garland4, Layer.Top},
        };

        /// <summary>
        /// Offsets are measured from the anchor cell and leave the anchor out, so a W×H shape lists
        /// W×H−1 entries. Gnome3x1H covers the anchor plus (-1,0) and (-2,0), three cells toward
        /// negative x. Gnome5x2H lists 9 offsets for its 10 cells. Vertical shapes extend toward
        /// negative y, and Gnome5x2V also takes the column at x+1.
        /// </summary>
        public static Dictionary<GnomeType, List<Vector2Int>> GnomeSizeMap = new Dictionary<GnomeType, List<Vector2Int>>()
        {
            {GnomeType.Gnome2x1H, new List<Vector2Int>() {v2(-1, 0)}},
            {GnomeType.Gnome2x1V, new List<Vector2Int>() {v2(0, -1)}},
            {GnomeType.Gnome3x1H, new List<Vector2Int>() {v2(-1, 0), v2(-2, 0)}},
            {GnomeType.Gnome3x1V, new List<Vector2Int>() {v2(0, -1), v2(0, -2)}},
            {
                GnomeType.Gnome5x2H, new List<Vector2Int>()
                {
                    v2(0, -1),
                    v2(-1, -1),
                    v2(-2, -1),
                    v2(-3, -1),
                    v2(-4, -1),
                    v2(-1, 0),
                    v2(-2, 0),
                    v2(-3, 0),
                    v2(-4, 0)
                }
            },
            {
                GnomeType.Gnome5x2V, new List<Vector2Int>()
                {
                    v2(1, 0),
                    v2(1, -1),
                    v2(1, -2),
                    v2(1, -3),
                    v2(1, -4),
                    v2(0, -1),
                    v2(0, -2),
                    v2(0, -3),
                    v2(0, -4),
                }
            },
        };

        /// <summary>
        /// These are the other three cells of a 2x2 square whose anchor is the cell with the lowest
        /// x and highest y.
        /// </summary>
        public static List<Vector2Int> Block = new List<Vector2Int>()
        {
            v2(1, 0),
            v2(1, -1),
            v2(0, -1),
        };

        /// <summary>
        /// Item puts these names into rich-text color tags for smoothie drops. Only Color1 to
        /// Color6 have entries, so any other non-None drop type would throw on lookup.
        /// </summary>
        public static Dictionary<DropType, string> DropColors = new Dictionary<DropType, string>()
        {
            {DropType.Color1, "blue"},
            {DropType.Color2, "green"},
            {DropType.Color3, "yellow"},
            {DropType.Color4, "purple"},
            {DropType.Color5, "red"},
            {DropType.Color6, "cyan"}
        };

        /// <summary>
        /// Short helper that keeps the table literals above compact.
        /// </summary>
        public static Vector2Int v2(int x, int y) { return new Vector2Int(x, y); }
    }
}
