/*
 * Describes one editor tool: the layer it targets, the square, drop, obstacle, gnome, block or
 * meta marker it paints, and the sprite, size and anchor used to draw it. Tools are copied
 * shallowly, either plainly or as a rubber whose content types are cleared so that applying it
 * erases. Equality compares only the six content types. IsDefaultForLayer tells whether the tool
 * holds nothing for a given layer.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;
using Match3;

namespace Match3Editor
{
    [Serializable]
    public class ToolData : ICloneable
    {
        /// <summary>
        /// Shared by every rubber and set once from ToolManager.Awake.
        /// </summary>
        public static Sprite DefaultAlphaSprite;

        /// <summary>
        /// Name and Sprite are marked NonSerialized, so binary serialization skips them.
        /// </summary>
        [NonSerialized]
        public string Name;

        [NonSerialized]
        public Sprite Sprite;

        public Layer TargetLayer;
        public bool AllLayers;
        public Vector2 Size = Vector2.one;
        public Vector2 Anchor = Vector2.one;
        public EditorMetaType MetaType;
        public SquareType SquareType;
        public DropType DropType;
        public ObstacleType ObstacleType;
        public GnomeType GnomeType;
        public BlockType BlockType;
        public int BlockAmount;
        public List<DropType> BlockDrops;
        public int PortalIndex = -1;

        public ToolData GetRubber()
        {
            // MemberwiseClone is shallow, so the rubber shares this tool's BlockDrops list. Layer,
            // size, anchor, block amount and AllLayers carry over unchanged.
            var rubber = MemberwiseClone() as ToolData;
            rubber.SquareType = SquareType.None;
            rubber.DropType = DropType.None;
            rubber.ObstacleType = ObstacleType.None;
            rubber.GnomeType = GnomeType.None;
            rubber.BlockType = BlockType.None;
            rubber.MetaType = EditorMetaType.None;
            rubber.PortalIndex = -1;
            // The name gets a suffix, so "Pen" becomes "PenRubber". A null name becomes just
            // "Rubber".
            rubber.Name += "Rubber";
            rubber.Sprite = DefaultAlphaSprite;
            return rubber;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Two tools are equal when all six content types match. TargetLayer, PortalIndex, block
        /// amount, drops and sprite are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            var data = this;
            var other = obj as ToolData;
            return
                data.MetaType == other.MetaType &&
                data.SquareType == other.SquareType &&
                data.DropType == other.DropType &&
                data.ObstacleType == other.ObstacleType &&
                data.GnomeType == other.GnomeType &&
                data.BlockType == other.BlockType;
        }

        public bool IsDefaultForLayer(Layer layer)
        {
            switch (layer)
            {
                case Layer.Grid:
                    if (SquareType == SquareType.None) return true;
                    break;
                case Layer.Drop:
                    // A drop-layer tool counts as empty only when it has no drop and its obstacle
                    // is not one that DataMaps places on the drop layer.
                    if (DropType == DropType.None && DataMaps.ObstacleLayerMap[ObstacleType] != Layer.Drop) return true;
                    break;
                case Layer.Wall:
                    // A tool on the Wall layer never counts as the default.
                    return false;
                case Layer.MetaEnter:
                case Layer.MetaExit:
                    if (MetaType == EditorMetaType.None) return true;
                    break;
                case Layer.Floor:
                case Layer.UpperDrop:
                case Layer.Top:
                    if (ObstacleType == ObstacleType.None) return true;
                    break;
                case Layer.Gnome:
                    if (GnomeType == GnomeType.None) return true;
                    break;
            }
            return false;
        }
    }
}
