/*
 * Builds LevelData in code, either as a fixed 10x10 test level with very large targets and move
 * limit or as a random level with random size, targets and move limit. Both run one pipeline on
 * the same LevelData: squares first, then drops, then obstacles with four fixed smoothie blocks,
 * then targets and limit, and spawn points last. The later steps all read levelData.squares.
 * Squares are mirror-symmetric across the width, with empty cells and obstacles driven by
 * percentages from DebugManager.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class TestLevelGenerator
    {
        public static LevelData GenerateTestLevel()
        {
            LevelData levelData = new LevelData();
            levelData.width = 10;
            levelData.height = 10;
            levelData.dropSet = DropSet.RandomSet();

            levelData = GenerateSquares(levelData);
            levelData = GenerateDrops(levelData);
            levelData = GenerateObstacles(levelData);

            levelData.targets.Add(new TargetData(TargetType.Candle, 9999));
            levelData.targets.Add(new TargetData(TargetType.Smoothie, 9999));
            levelData.moveLimit = 9999;

            levelData = GenerateSpawnPoints(levelData);
            return levelData;
        }

        public static LevelData GenerateRandomLevel()
        {
            LevelData levelData = new LevelData();
            // Range with int bounds excludes the upper bound, so width is 5 to 12 and height is 5
            // to 8.
            levelData.width = UnityEngine.Random.Range(5, 13);
            levelData.height = UnityEngine.Random.Range(5, 9);
            levelData.dropSet = DropSet.RandomSet();

            levelData = GenerateSquares(levelData);
            levelData = GenerateDrops(levelData);
            levelData = GenerateObstacles(levelData);
            levelData = GenerateTargets(levelData);
            levelData = GenerateLimit(levelData);
            levelData = GenerateSpawnPoints(levelData);

            return levelData;
        }

        public static LevelData GenerateSquares(LevelData levelData)
        {
            Dictionary<SquarePosition, SquareType> tempMap = new Dictionary<SquarePosition, SquareType>();

            // SquarePosition is initialized from this level before any positions are made with
            // SquarePosition.New.
            SquarePosition.Init(levelData, 6);
            
            // First half: each of the width / 2 leading indices gets a random type per cell, kept
            // in tempMap for mirroring. Range(0, 100) yields 0 to 99, and a cell is Empty when the
            // roll is below emptySquareProbability, so 0 gives no empty cells and 100 gives all
            // empty.
            for (int y = 0; y < levelData.width / 2; y ++)
            {
                for (int x = 0; x < levelData.height; x++)
                {
                    SquarePosition position = SquarePosition.New(y, x);
                    SquareType squareType = UnityEngine.Random.Range(0, 100) >= DebugManager.Instance.emptySquareProbability ? SquareType.Normal : SquareType.Empty;

                    levelData.squares.Add(new SquareData(y, x, squareType));
                    tempMap.Add(position, squareType);
                }
            }

            // An odd width has a middle index, width / 2, that is rolled on its own and has no
            // mirror; for width 7 that is index 3.
            if (levelData.width % 2 == 1)
            {
                for (int x = 0; x < levelData.height; x++)
                {
                    SquarePosition position = SquarePosition.New(levelData.width/2, x);
                    SquareType squareType = UnityEngine.Random.Range(0, 100) >= DebugManager.Instance.emptySquareProbability ? SquareType.Normal : SquareType.Empty;
                    levelData.squares.Add(new SquareData(levelData.width /2, x, squareType));
                }
            }

            // Second half copies the first in reverse: index width - y - 1 takes the type of index
            // y, so for width 7 indices 4, 5 and 6 copy 2, 1 and 0.
            for (int y = 0; y < levelData.width / 2; y++)
            {
                for (int x = 0; x < levelData.height; x++)
                {
                    SquarePosition sourcePosition = SquarePosition.New(y, x);
                    SquarePosition targetPosition = SquarePosition.New(levelData.width - y - 1, x);

                    SquareType squareType = tempMap[sourcePosition];
                    levelData.squares.Add(new SquareData(levelData.width - y - 1, x, squareType));
                }
            }

            return levelData;
        }

        public static LevelData GenerateDrops(LevelData levelData)
        {
            foreach(SquareData square in levelData.squares)
            {
                // Every non-empty square gets one random-colour drop.
                if(square.squareType != SquareType.Empty)
                {
                    square.drop = new DropData(DropType.RandomColor);
                }
            }
            return levelData;
        }

        public static LevelData GenerateObstacles(LevelData levelData)
        {
            foreach (SquareData square in levelData.squares)
            {
                if (square.squareType == SquareType.Empty)
                    continue;

                // Each non-empty square has an obstacleSquareProbability percent chance of one
                // obstacle. Its kind is an even draw among nine types, since Range(0, 9) yields 0
                // to 8.
                if (UnityEngine.Random.Range(0, 100) < DebugManager.Instance.obstacleSquareProbability)
                {
                    ObstacleType obstacleType = ObstacleType.None;

                    int rand = UnityEngine.Random.Range(0, 9);
                    if (rand == 0)
                    {
                        obstacleType = ObstacleType.Box1;
                    }
                    else if (rand == 1)
                    {
                        obstacleType = ObstacleType.Box2;
                    }
                    else if (rand == 2)
                    {
                        obstacleType = ObstacleType.Box3;
                    }
                    else if (rand == 3)
                    {
                        obstacleType = ObstacleType.Box4;
                    }
                    else if (rand == 4)
                    {
                        obstacleType = ObstacleType.Box5;
                    }
                    else if (rand == 5)
                    {
                        obstacleType = ObstacleType.Biscuit1;
                    }
                    else if (rand == 6)
                    {
                        obstacleType = ObstacleType.Biscuit2;
                    }
                    else if (rand == 7)
                    {
                        obstacleType = ObstacleType.Chain1;
                    }
                    else if (rand == 8)
                    {
                        obstacleType = ObstacleType.Chain2;
                    }

                    square.obstacles.Add(new ObstacleData(obstacleType));
                }
            }

            // Four smoothie blocks are added at fixed coordinates on every generated level, each
            // given five drop types.
            BlockData block = new BlockData(1, 7, BlockType.SmoothieBlock, 5);
            block.dropTypes.Add(DropType.Color1);
            block.dropTypes.Add(DropType.Color2);
            block.dropTypes.Add(DropType.Color3);
            block.dropTypes.Add(DropType.Color4);
            block.dropTypes.Add(DropType.Color5);
            levelData.blocks.Add(block);

            block = new BlockData(1, 5, BlockType.SmoothieBlock, 5);
            block.dropTypes.Add(DropType.Color5);
            block.dropTypes.Add(DropType.Color5);
            block.dropTypes.Add(DropType.Color5);
            block.dropTypes.Add(DropType.Color1);
            block.dropTypes.Add(DropType.Color1);
            levelData.blocks.Add(block);

            block = new BlockData(1, 3, BlockType.SmoothieBlock, 5);
            block.dropTypes.Add(DropType.Color3);
            block.dropTypes.Add(DropType.Color4);
            block.dropTypes.Add(DropType.Color3);
            block.dropTypes.Add(DropType.Color4);
            block.dropTypes.Add(DropType.Color3);
            levelData.blocks.Add(block);

            block = new BlockData(1, 1, BlockType.SmoothieBlock, 5);
            block.dropTypes.Add(DropType.Color2);
            block.dropTypes.Add(DropType.Color2);
            block.dropTypes.Add(DropType.Color2);
            block.dropTypes.Add(DropType.Color2);
            block.dropTypes.Add(DropType.Color2);
            levelData.blocks.Add(block);

            return levelData;
        }

        public static LevelData GenerateTargets(LevelData levelData)
        {
            // Range(1, 3) yields 1 or 2 drop targets.
            int dropTargetCount = UnityEngine.Random.Range(1, 3);
            List<TargetType> targets = new List<TargetType>();

            foreach(DropType dropType in levelData.dropSet.GetRandomDropTypes(dropTargetCount))
            {
                // Converts each drop type to a target type by its numeric value.
                targets.Add((TargetType) dropType);
            }

            List<TargetType> bonusTargetTypes = new List<TargetType>();
            bonusTargetTypes.Add(TargetType.Bomb);
            bonusTargetTypes.Add(TargetType.Firework);
            bonusTargetTypes.Add(TargetType.Rainbow);
            bonusTargetTypes.Add(TargetType.AnyPowerUp);
            bonusTargetTypes.Add(TargetType.Box);
            bonusTargetTypes.Add(TargetType.Biscuit);
            bonusTargetTypes.Shuffle();
            // One type is taken from the shuffled bonus list and added as an extra candidate.
            targets.Add(bonusTargetTypes[UnityEngine.Random.Range(0, targets.Count)]);
            targets.Shuffle();

            // After shuffling, only the first dropTargetCount candidates are kept, so one
            // candidate is always left out; with two drop types plus a bonus, any two of the three
            // may become targets. Each kept target gets an amount of 10 to 30.
            foreach(TargetType targetType in targets.GetRange(0, dropTargetCount))
            {
                levelData.targets.Add(new TargetData(targetType, UnityEngine.Random.Range(10, 31)));
            }

            return levelData;
        }


        public static LevelData GenerateLimit(LevelData levelData)
        {
            // The move limit ranges from 15 to 30 because the upper bound is excluded.
            levelData.moveLimit = UnityEngine.Random.Range(15, 31);
            return levelData;
        }

        public static LevelData GenerateSpawnPoints(LevelData levelData)
        {
            foreach(SquareData square in levelData.squares)
            {
                if (square.squareType == SquareType.Empty)
                    continue;

                // Only non-empty squares whose y equals height - 1 are marked as spawn points.
                if(square.y == levelData.height - 1)
                {
                    square.spawn = true;
                }
            }
            return levelData;
        }
    }
}
