/*
 * Builds ToolData instances, either for one content type or by reading what a board square holds
 * on a given layer. Several builders then ask ServiceLocator's AllTools for the sprite, size and
 * anchor that match the finished data, so those lookups must come after the type fields are set.
 * Create handles every layer except Wall. Wall squares go through CreateWall, which returns one
 * tool per wall obstacle on the square.
 */
using Match3;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
    public static class ToolDataFactory
    {
        /// <summary>
        /// The default tool paints the base square type and leaves every other type unset.
        /// </summary>
        public static ToolData NewDefault()
        {
            return new ToolData()
            {
                SquareType = SquareType.Base
            };
        }

        /// <summary>
        /// These builders do no sprite lookup of their own. Create fills in sprite, size and anchor
        /// afterwards.
        /// </summary>
        internal static ToolData New(DropType dropType)
        {
            return new ToolData()
            {
                DropType = dropType
            };
        }

        internal static ToolData New(SquareType squareType)
        {
            return new ToolData()
            {
                SquareType = squareType
            };
        }

        /// <summary>
        /// With spawn false the meta type is left unset, so the same call builds tools for squares
        /// with and without a spawn point.
        /// </summary>
        internal static ToolData NewSpawn(bool spawn)
        {
            var toolData = new ToolData();
            if (spawn) toolData.MetaType = EditorMetaType.Spawn;
            return toolData;
        }

        internal static ToolData NewExit(bool exit)
        {
            var toolData = new ToolData();
            if (exit) toolData.MetaType = EditorMetaType.Exit;
            return toolData;
        }

        /// <summary>
        /// The portal index and meta type are both set before the lookups, so AllTools sees them
        /// together.
        /// </summary>
        internal static ToolData New(int portalIndex, bool portalIn)
        {
            var toolData = new ToolData();
            if (portalIn)
            {
                toolData.MetaType = EditorMetaType.PortalIn;
            }
            else
            {
                toolData.MetaType = EditorMetaType.PortalOut;
            }
            toolData.PortalIndex = portalIndex;
            toolData.Sprite = ServiceLocator.Instance.AllTools.GetSprite(toolData);
            toolData.Size = ServiceLocator.Instance.AllTools.GetSize(toolData);
            toolData.Anchor = ServiceLocator.Instance.AllTools.GetAnchor(toolData);
            return toolData;
        }

        internal static ToolData New(ObstacleType obstacleType)
        {
            return new ToolData()
            {
                ObstacleType = obstacleType
            };
        }

        internal static ToolData New(GnomeType gnomeType)
        {
            var toolData = new ToolData();
            toolData.GnomeType = gnomeType;
            toolData.Sprite = ServiceLocator.Instance.AllTools.GetSprite(toolData);
            toolData.Size = ServiceLocator.Instance.AllTools.GetSize(toolData);
            toolData.Anchor = ServiceLocator.Instance.AllTools.GetAnchor(toolData);
            return toolData;
        }

        internal static ToolData New(BlockType blockData, int amount, List<DropType> drops)
        {
            var toolData = new ToolData();
            toolData.BlockType = blockData;
            toolData.BlockAmount = amount;
            // The drop list is copied, so later changes to the caller's list don't alter the tool.
            // A null drops list throws.
            toolData.BlockDrops = new List<DropType>(drops);
            toolData.Sprite = ServiceLocator.Instance.AllTools.GetSprite(toolData);
            toolData.Size = ServiceLocator.Instance.AllTools.GetSize(toolData);
            toolData.Anchor = ServiceLocator.Instance.AllTools.GetAnchor(toolData);
            return toolData;
        }

        public static List<ToolData> CreateWall(SquareData squareData)
        {
            var toolDataList = new List<ToolData>();
            // Only obstacles for which IsWall is true become tools. A square with no such
            // obstacles yields an empty list.
            foreach (var obstacleData in squareData.obstacles.FindAll((obstacleData) => obstacleData.obstacleType.IsWall()))
            {
                var toolData = New(obstacleData.obstacleType);
                // Every wall tool takes the WallLeft sprite, whatever side its obstacle is on.
                toolData.Sprite = ServiceLocator.Instance.AllTools.GetSprite(New(ObstacleType.WallLeft));
                toolDataList.Add(toolData);
            }
            return toolDataList;
        }

        public static ToolData Create(Layer layer, SquareData squareData)
        {
            ToolData toolData = null;
            switch (layer)
            {
                case Layer.Grid:
                    toolData = New(squareData.squareType);
                    break;
                case Layer.Drop:
                    // The drop tool also records the obstacle that DataMaps assigns to the drop
                    // layer. When several obstacles match, the last one in the square's list wins.
                    toolData = New(squareData.drop.dropType);
                    foreach (var obstacle in squareData.obstacles)
                    {
                        if (DataMaps.ObstacleLayerMap[obstacle.obstacleType] == layer)
                        {
                            toolData.ObstacleType = obstacle.obstacleType;
                        }
                    }
                    break;
                case Layer.Wall:
                    // A wall square can hold several wall obstacles, so it needs CreateWall's list
                    // rather than a single tool.
                    throw new ArgumentException("Layer cannot be wall use CreateWall", nameof(layer));
                case Layer.MetaEnter:
                    toolData = NewSpawn(squareData.spawn);
                    break;
                case Layer.MetaExit:
                    toolData = NewExit(squareData.exitPoint);
                    break;
                // Floor, UpperDrop, Top, Gnome and any other layer land here and take the square's
                // obstacle mapped to that layer. Gnome types are not read from the square.
                default:
                    toolData = new ToolData();
                    foreach (var obstacle in squareData.obstacles)
                    {
                        if (DataMaps.ObstacleLayerMap[obstacle.obstacleType] == layer)
                        {
                            toolData.ObstacleType = obstacle.obstacleType;
                        }
                    }
                    break;
            }
            // The lookups run after the switch so that they see the fully filled data.
            toolData.Sprite = ServiceLocator.Instance.AllTools.GetSprite(toolData);
            toolData.Size = ServiceLocator.Instance.AllTools.GetSize(toolData);
            toolData.Anchor = ServiceLocator.Instance.AllTools.GetAnchor(toolData);
            return toolData;
        }
    }
}
