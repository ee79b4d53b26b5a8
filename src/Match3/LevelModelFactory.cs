/*
 * Builds a LevelModel from LevelData in three steps. Create lays out the squares and a three-cell
 * ring of None squares around the board, plus gnomes, portals, tutorials and board areas, and
 * registers targets and the move limit with their managers. CreateDrops places drops, and
 * CreateObstacles places obstacles, walls, carpets and blocks. Both of those index squares by each
 * data entry's position hash, so they need Create to have run first on the same LevelData. Much of
 * the result lives in singleton managers rather than in the returned model.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Match3
{
    public class LevelModelFactory
    {
        /// <summary>
        /// Resets shared position, match-template and active-area state, then fills squares, the
        /// border ring and the other lists. Drops and obstacles are not created here.
        /// </summary>
        public static LevelModel Create(LevelData levelData)
        {
            LevelModel levelModel = new LevelModel();
            levelModel.width = levelData.width;
            levelModel.height = levelData.height;
            levelModel.dropSet = levelData.dropSet;
            levelModel.activateBoostersAt = levelData.activateBoostersAt;

            // Shared SquarePosition and MatchManager state is set up here, before any position
            // below is created.
            SquarePosition.Init(levelData, 6);
            MatchManager.Instance.InitTemplates();

            // Points the active area at index 0, which is the whole-board area added at the end of
            // this method.
            BoardManager.Instance.activeBoardAreaIndex = 0;

            levelModel.squares = new Dictionary<int, SquareModel>(levelData.squares.Count);

            foreach (var item in levelData.squares)
            {
                SquarePosition pos = SquarePosition.New(item.x, item.y);
                SquareModel squareModel = new SquareModel(item.squareType, pos);
                // Add throws ArgumentException if two square entries produce the same hash.
                levelModel.squares.Add(pos.hash, squareModel);
                // The position is linked back to its model, so gravity checks can read
                // pos.squareModel directly.
                pos.squareModel = squareModel;

                // Spawn and exit flags are read only for playable squares. A spawn pattern is
                // built only when the square spawns and has pattern data.
                if (item.squareType != SquareType.None)
                {
                    squareModel.isSpawnPoint = item.spawn;
                    if (squareModel.isSpawnPoint && item.spawnPattern != null)
                    {
                        squareModel.spawnPattern = new SpawnPatternModel(item.spawnPattern);
                    }

                    squareModel.isExitPoint = item.exitPoint;
                }
            }

            // Three None cells are added on every side. For width 5 and height 4, this loop fills
            // columns x = 5..7 and x = -1..-3 for y = 0..3. The next loop fills rows y = 4..6 and
            // y = -1..-3 for x = -3..7, corners included. Positions up to three cells past the
            // playfield therefore have a None square, and IsFallable refuses None targets.
            int borderCount = 3;

            for (int i = 0; i < borderCount; i++)
            {
                for (int j = 0; j < levelData.height; j++)
                {
                    SquarePosition rp = SquarePosition.New(levelData.width + i, j);
                    SquarePosition lp = SquarePosition.New(-1 - i, j);
                    SquareModel lm = new SquareModel(SquareType.None, lp);
                    SquareModel rm = new SquareModel(SquareType.None, rp);
                    levelModel.squares.Add(lp.hash, new SquareModel(SquareType.None, lp));
                    levelModel.squares.Add(rp.hash, new SquareModel(SquareType.None, rp));
                    lp.squareModel = lm;
                    rp.squareModel = rm;
                }
            }

            for (int i = 0; i < borderCount; i++)
            {
                for (int j = -borderCount; j < levelData.width + borderCount; j++)
                {
                    SquarePosition tp = SquarePosition.New(j, levelData.height + i);
                    SquarePosition bp = SquarePosition.New(j, -1 - i);
                    SquareModel bm = new SquareModel(SquareType.None, bp);
                    SquareModel tm = new SquareModel(SquareType.None, tp);
                    levelModel.squares.Add(bp.hash, new SquareModel(SquareType.None, bp));
                    levelModel.squares.Add(tp.hash, new SquareModel(SquareType.None, tp));
                    bp.squareModel = bm;
                    tp.squareModel = tm;
                }
            }

            // Targets and the move limit go to their managers rather than into the returned model.
            foreach (var item in levelData.targets)
            {
                TargetManager.Instance.CreateTargetModel(item.type, item.goal);
            }

            LimitManager.Instance.CreateLimitModel(levelData.moveLimit, levelData.limitData);

            foreach (var item in levelData.gnomes)
            {
                SquarePosition gnomePosition = SquarePosition.New(item.x, item.y);
                GnomeModel gnomeModel = new GnomeModel(gnomePosition, item.gnomeType);
                levelModel.gnomes.Add(gnomeModel);
            }

            foreach (var item in levelData.portals)
            {
                SquarePosition inPosition = SquarePosition.New(item.inX, item.inY);
                SquarePosition outPosition = SquarePosition.New(item.outX, item.outY);
                PortalModel portalModel = new PortalModel(inPosition, outPosition);
                levelModel.portals.Add(portalModel);
            }

            foreach (var item in levelData.tutorials)
            {
                TutorialModel tutorialModel = new TutorialModel(item.tutorialType);

                foreach (var pos in item.positions)
                {
                    tutorialModel.squarePositions.Add(SquarePosition.New(pos.x, pos.y));
                }

                if (item.primaryPosition != null)
                {
                    tutorialModel.primaryPosition = SquarePosition.New(item.primaryPosition.x, item.primaryPosition.y);
                }

                if (item.secondaryPosition != null)
                {
                    tutorialModel.secondaryPosition = SquarePosition.New(item.secondaryPosition.x, item.secondaryPosition.y);
                }

                if (item.arrowPosition != null)
                {
                    tutorialModel.arrowPosition = new Vector2(item.arrowPosition.x, item.arrowPosition.y);
                }

                if (item.bubblePosition != null)
                {
                    tutorialModel.bubblePosition = new Vector2(item.bubblePosition.x, item.bubblePosition.y);
                }

                tutorialModel.arrowAngle = item.arrowAngle;

                tutorialModel.bubbleTranslationKey = item.bubbleTranslationKey;
                tutorialModel.highlightMoves = item.highlightMoves;
                tutorialModel.highlightTargets = item.highlightTargets;

                levelModel.tutorials.Add(tutorialModel);
            }

            // The whole-board area is always added first with index 0, so for width 9 and height 9
            // it spans (0,0) to (8,8).
            BoardAreaModel boardAreaModelDefault = new BoardAreaModel();
            boardAreaModelDefault.index = 0;
            boardAreaModelDefault.startPosition = SquarePosition.New(0, 0);
            boardAreaModelDefault.endPosition = SquarePosition.New(levelData.width - 1, levelData.height - 1);
            boardAreaModelDefault.isSeparated = true;
            levelModel.boardAreas.Add(boardAreaModelDefault);

            if (levelData.boardAreas.Count > 0)
            {
                // Areas from the data are appended after the default one. Their index comes from
                // the data, so list position and index can differ.
                foreach (var item in levelData.boardAreas)
                {
                    BoardAreaModel boardAreaModel = new BoardAreaModel();
                    boardAreaModel.index = item.index;
                    boardAreaModel.startPosition = SquarePosition.New(item.startX, item.startY);
                    boardAreaModel.endPosition = SquarePosition.New(item.endX, item.endY);
                    boardAreaModel.isSeparated = item.isSeparated;
                    levelModel.boardAreas.Add(boardAreaModel);
                }
            }

            return levelModel;
        }

        /// <summary>
        /// Creates drops in two passes: every fixed drop type first, then RandomColor drops. Every
        /// fixed drop therefore already exists when any random-colour drop is created. None squares
        /// and entries without a drop are skipped in both passes.
        /// </summary>
        public static LevelModel CreateDrops(LevelModel levelModel, LevelData levelData)
        {
            foreach (var item in levelData.squares)
            {
                SquarePosition squarePosition = SquarePosition.New(item.x, item.y);
                // The indexer throws KeyNotFoundException if Create didn't add this position.
                SquareModel square = levelModel.squares[squarePosition.hash];
                
                if (item.squareType != SquareType.None)
                {
                    if (item.drop != null)
                    {
                        if (item.drop.dropType != DropType.RandomColor)
                        {
                            DropManager.Instance.CreateDropModel(square, item.drop.dropType, true);
                        }
                    }
                }
            }

            // Second pass, run only after every fixed drop from the first pass is in place.
            foreach (var item in levelData.squares)
            {
                SquarePosition squarePosition = SquarePosition.New(item.x, item.y);
                SquareModel square = levelModel.squares[squarePosition.hash];

                if (item.squareType != SquareType.None)
                {
                    if (item.drop != null)
                    {
                        if (item.drop.dropType == DropType.RandomColor)
                        {
                            DropManager.Instance.CreateDropModel(square, item.drop.dropType, true);
                        }
                    }
                }
            }

            return levelModel;
        }

        /// <summary>
        /// Sends each obstacle on a playable square to the manager for its category, then creates
        /// blocks. Walls are the only obstacles also kept in levelModel.walls.
        /// </summary>
        public static LevelModel CreateObstacles(LevelModel levelModel, LevelData levelData)
        {
            bool wallCreated = false;

            foreach (var item in levelData.squares)
            {
                SquarePosition squarePosition = SquarePosition.New(item.x, item.y);
                SquareModel square = levelModel.squares[squarePosition.hash];

                if (item.squareType != SquareType.None)
                {
                    if (item.obstacles != null)
                    {
                        foreach (var obstacle in item.obstacles)
                        {
                            // IsIce, IsWall and IsCarpet are tested in this order, and anything
                            // else goes to ObstacleManager.
                            if (IsIce(obstacle.obstacleType))
                            {
                                GnomeManager.Instance.CreateIceObstacleModel(square, obstacle.obstacleType);
                            }
                            else if (IsWall(obstacle.obstacleType))
                            {
                                WallModel wallModel = WallManager.Instance.CreateWallModel(square.pos, obstacle.obstacleType);
                                // A null result adds nothing and doesn't count as a created wall.
                                if (wallModel != null)
                                {
                                    levelModel.walls.Add(wallModel);
                                    wallCreated = true;
                                }
                            }
                            else if (IsCarpet(obstacle.obstacleType))
                            {
                                CarpetManager.Instance.CreateCarpetModel(square, obstacle.obstacleType);
                            }
                            else
                            {
                                ObstacleManager.Instance.CreateObstacleModel(square, obstacle.obstacleType);
                            }
                        }
                    }
                }
            }

            // The wall checker is injected once, after all walls exist, and only if at least one
            // wall was created.
            if (wallCreated)
            {
                WallManager.Instance.InjectWallChecker();
            }

            foreach (var item in levelData.blocks)
            {
                SquarePosition blockPosition = SquarePosition.New(item.x, item.y);
                SquareModel square = levelModel.squares[blockPosition.hash];

                // Entries with BlockType.None are skipped, so they add no model.
                if (item.blockType != BlockType.None)
                {
                    BlockModel blockModel = BlockManager.Instance.CreateBlockModel(blockPosition, item.blockType,
                                                                                   item.itemAmount, item.dropTypes);
                    levelModel.blocks.Add(blockModel);
                }
            }

            return levelModel;
        }

        private static bool IsWall(ObstacleType obstacleType)
        {
            return (obstacleType == ObstacleType.WallUp
                || obstacleType == ObstacleType.WallDown 
                || obstacleType == ObstacleType.WallLeft
                || obstacleType == ObstacleType.WallRight);
        }

        /// <summary>
        /// Groups the three Biscuit obstacle types, which are sent to GnomeManager.
        /// </summary>
        private static bool IsIce(ObstacleType obstacleType)
        {
            return (obstacleType == ObstacleType.Biscuit1
                || obstacleType == ObstacleType.Biscuit2
                || obstacleType == ObstacleType.Biscuit3);
        }

        private static bool IsCarpet(ObstacleType obstacleType)
        {
            return (obstacleType == ObstacleType.Carpet1);
        }
    }
}
