/*
 * Counts the moves of an attempt and keeps counts of drops and obstacles per type: how many are on
 * the board now, how many have been created this level, and how many sit in each board area.
 * CreateLimitModel sets the move limit and per-type limits and must run before any counter or
 * limit method, since they all read limitModel. Spawning code can ask GetImmediateDropType or
 * GetImmediateObstacleType, which roll against the configured probabilities while respecting the
 * board and level caps. TriggerMove spends a move, runs the one-off first-move actions, and when
 * moves reach zero waits for animations and then completes or fails the level.
 * CheckBoardAreaLimits reports whether the active board area still holds anything the level
 * targets need.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using FluxCore;

namespace Match3
{
    public class LimitManager : MonoBehaviour
    {
        [Inject] private LogManager _logManager;
        [Inject] private LifeManager _lifeManager;
        [Inject] private MockScoreManager _mockScoreManager;
        [Inject] private Match3ResultTracker _match3ResultTracker;

        public static LimitManager Instance;
        public MoveLimitView moveLimitView;

        /// <summary>
        /// Remaining moves; it goes down in TriggerMove and up in AddMove.
        /// </summary>
        private int currentMoveLimit;
        private int initialMoveLimit;
        private int madeMoves;
        private LimitModel limitModel;
        /// <summary>
        /// Set by MakeFirstMoveActions and reset by InitLevel, so the first-move actions run once
        /// per attempt.
        /// </summary>
        private bool firstMoveMade = false;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Resets the first-move flag only; the move limit and counters come from CreateLimitModel.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            firstMoveMade = false;
            moveLimitView.UpdateMoveLimitView();
        }

        /// <summary>
        /// A null limitData leaves the per-type limit tables empty, and every limit check then
        /// passes. A type listed twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public void CreateLimitModel(int moveLimit, LimitData limitData)
        {
            initialMoveLimit = moveLimit;
            currentMoveLimit = moveLimit;
            limitModel = new LimitModel();

            if (limitData != null)
            {
                foreach (DropLimitItemData limit in limitData.dropLimits)
                {
                    LimitItem li = new LimitItem();
                    li.boardLimit = limit.boardLimit;
                    li.levelLimit = limit.levelLimit;
                    li.immediateProbability = limit.immediateProbability;
                    limitModel.dropLimits.Add(limit.dropType, li);
                }

                foreach (ObstacleLimitItemData limit in limitData.obstacleLimits)
                {
                    LimitItem li = new LimitItem();
                    li.boardLimit = limit.boardLimit;
                    li.levelLimit = limit.levelLimit;
                    li.immediateProbability = limit.immediateProbability;
                    limitModel.obstacleLimits.Add(limit.obstacleType, li);
                }
            }
        }

        public void TriggerMove()
        {
            // Example: with a limit of 20, the 20th move brings this to 0 and starts WaitForFail;
            // moves added through AddMove raise it, so the check happens only when it reaches
            // exactly 0.
            currentMoveLimit--;
            madeMoves++;
            
            // True only on the first move of an attempt, whatever moves were added before it.
            if (!firstMoveMade)
            {
                MakeFirstMoveActions();
            }
            
            moveLimitView.UpdateMoveLimitView();

            if (currentMoveLimit == 0)
            {
                StartCoroutine(WaitForFail());
            }

            // Booster, jam and metrics managers are told about every move, including the last.
            BoosterManager.Instance.RegisterMove();
            JamManager.Instance.RegisterMove();
            MetricsManager.Instance.RecordMove();
        }

        /// <summary>
        /// Public and guarded by its own flag, so a direct call before TriggerMove does not repeat
        /// the life spend, logging, booster spend or try count.
        /// </summary>
        public void MakeFirstMoveActions()
        {
            if (!firstMoveMade)
            {
                firstMoveMade = true;
                _lifeManager.SpendLife(1, 100020, _mockScoreManager.GetLevel());
                _logManager.logAction(100020, _mockScoreManager.GetLevel());
                BoosterManager.Instance.SpendBoosters(100013); //final move booster
                _match3ResultTracker.IncreaseTryCount();
            }
        }
        
        /// <summary>
        /// Polls every 0.25 seconds until no animations are registered, then pushes pending target
        /// commits before judging. A last move that finishes every target therefore completes the
        /// level and does not fail it.
        /// </summary>
        protected IEnumerator WaitForFail()
        {
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
            {
                yield return new WaitForSeconds(0.25f);
            }
            
            TargetManager.Instance.PushAllCommits();

            if (TargetManager.Instance.AreAllTargetsComplete())
            {
                StateManager.Instance.CompleteLevel();
            }
            else
            {
                StateManager.Instance.FailLevel();
            }
        }

        public bool CanMove()
        {
            return currentMoveLimit > 0;
        }

        /// <summary>
        /// Adds moves even after level starts.
        /// Added for quest and special offer level purchases
        /// </summary>
        /// <param name="count">Move count to add</param>
        public void AddMove(int count)
        {
            currentMoveLimit += count;
            moveLimitView.UpdateMoveLimitView();
        }
        
        /// <summary>
        /// Gets the remaining moves
        /// </summary>
        public int GetRemainingMoves()
        {
            return currentMoveLimit;
        }
        
        /// <summary>
        /// Gets the made moves
        /// </summary>
        public int GetMadeMoves()
        {
            return madeMoves;
        }

        public bool AnyMoveUsed()
        {
            return firstMoveMade;
        }

        /// <summary>
        /// Each type rolls its own number in 1..99, since the integer Random.Range excludes its
        /// upper bound. With immediateProbability 30, rolls 1..29 pass, 29 out of 99. The first
        /// type in dictionary enumeration order that passes both caps is returned, otherwise
        /// DropType.None.
        /// </summary>
        public DropType GetImmediateDropType()
        {
            foreach (DropType t in limitModel.dropLimits.Keys)
            {
                LimitItem limit = limitModel.dropLimits[t];
                if (UnityEngine.Random.Range(1, 100) < limit.immediateProbability && CheckBoardLimit(t) && CheckLevelLimit(t))
                {
                    return t;
                }
            }

            return DropType.None;
        }

        /// <summary>
        /// Same rolling rule as GetImmediateDropType, applied to obstacle limits; returns
        /// ObstacleType.None when no type passes.
        /// </summary>
        public ObstacleType GetImmediateObstacleType()
        {
            foreach (ObstacleType t in limitModel.obstacleLimits.Keys)
            {
                LimitItem limit = limitModel.obstacleLimits[t];
                if (UnityEngine.Random.Range(1, 100) < limit.immediateProbability && CheckBoardLimit(t) && CheckLevelLimit(t))
                {
                    return t;
                }
            }

            return ObstacleType.None;
        }

        /// <summary>
        /// Raises three counts for the type: on the board, created this level, and in the square's
        /// board area.
        /// </summary>
        public void AddToCounter(SquareModel square, DropType dropType)
        {
            if (!limitModel.dropBoardCounts.ContainsKey(dropType))
            {
                limitModel.dropBoardCounts.Add(dropType, 0);
            }

            limitModel.dropBoardCounts[dropType]++;

            if (!limitModel.dropLevelCounts.ContainsKey(dropType))
            {
                limitModel.dropLevelCounts.Add(dropType, 0);
            }

            limitModel.dropLevelCounts[dropType]++;

            //Bulundugu boardAreaIndex ile drop tipleri hesaplanıyor
            var boardAreaIndex = 0;

            if (BoardManager.Instance.GetSquare(square.pos + SquarePosition.Down).isSpawnPoint)
            {
                //board sonundayken spawnpoint drop oluyor. Board dynamic oldugu icin drop ilk spawn edildigi pozisyon
                //roundlanarak dogru area hesabı yapılıyordu. Bu sebeple board sonunda board arealarının siniri
                //buradaki down multiplier sini esit/buyuk ise index bir sonrakini almısyordu yanlis olarak.
                //artik drop spawn edildikten sonra area hesabi yapılacak
                boardAreaIndex = BoardManager.Instance.GetBoardAreaIndexOf(square.pos + SquarePosition.Down);
            }
            else
            {
                boardAreaIndex = BoardManager.Instance.GetBoardAreaIndexOf(square.pos);
            }

            if (!limitModel.dropBoardAreaCounts.ContainsKey(boardAreaIndex))
            {
                limitModel.dropBoardAreaCounts[boardAreaIndex] = new Dictionary<DropType, int>();
            }

            if (!limitModel.dropBoardAreaCounts[boardAreaIndex].ContainsKey(dropType))
            {
                limitModel.dropBoardAreaCounts[boardAreaIndex].Add(dropType, 0);
            }

            limitModel.dropBoardAreaCounts[boardAreaIndex][dropType]++;
        }

        public void AddToCounter(SquareModel square, ObstacleType type)
        {
            // Obstacle counts are kept under the type's base type, so the limit checks and getters
            // convert with GetBaseType the same way.
            var obstacleType = type.GetBaseType();

            if (!limitModel.obstacleBoardCounts.ContainsKey(obstacleType))
            {
                limitModel.obstacleBoardCounts.Add(obstacleType, 0);
            }

            limitModel.obstacleBoardCounts[obstacleType]++;

            if (!limitModel.obstacleLevelCounts.ContainsKey(obstacleType))
            {
                limitModel.obstacleLevelCounts.Add(obstacleType, 0);
            }

            limitModel.obstacleLevelCounts[obstacleType]++;
            
            //Bulundugu boardAreaIndex ile obstacle tipleri hesaplanıyor
            var boardAreaIndex = 0;

            if (BoardManager.Instance.GetSquare(square.pos + SquarePosition.Down).isSpawnPoint)
            {
                boardAreaIndex = BoardManager.Instance.GetBoardAreaIndexOf(square.pos + SquarePosition.Down);
            }
            else
            {
                boardAreaIndex = BoardManager.Instance.GetBoardAreaIndexOf(square.pos);
            }

            if (!limitModel.obstacleBoardAreaCounts.ContainsKey(boardAreaIndex))
            {
                limitModel.obstacleBoardAreaCounts[boardAreaIndex] = new Dictionary<ObstacleType, int>();
            }

            if (!limitModel.obstacleBoardAreaCounts[boardAreaIndex].ContainsKey(obstacleType))
            {
                limitModel.obstacleBoardAreaCounts[boardAreaIndex].Add(obstacleType, 0);
            }

            limitModel.obstacleBoardAreaCounts[boardAreaIndex][obstacleType]++;
        }

        /// <summary>
        /// Lowers the board and active-area counts but not the level count, so the level count
        /// stays a running total of everything created this level, which is what CheckLevelLimit
        /// caps. The area count used is that of the active board area, not the area where the drop
        /// was counted.
        /// </summary>
        public void DeleteFromCounter(DropType dropType)
        {
            if (limitModel.dropBoardCounts.ContainsKey(dropType))
            {
                limitModel.dropBoardCounts[dropType]--;
            }
            
            if (limitModel.dropBoardAreaCounts.ContainsKey(BoardManager.Instance.activeBoardAreaIndex) 
                && limitModel.dropBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex]
                    .ContainsKey(dropType))
            {
                limitModel.dropBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex][dropType]--;

                if (TargetManager.Instance.IsTarget(dropType))
                {
                }
            }
        }

        /// <summary>
        /// Same as the drop version for obstacles, keyed by base type; the level count is left
        /// unchanged.
        /// </summary>
        public void DeleteFromCounter(ObstacleType type)
        {
            var obstacleType = type.GetBaseType();

            if (limitModel.obstacleBoardCounts.ContainsKey(obstacleType))
            {
                limitModel.obstacleBoardCounts[obstacleType]--;
            }

            if (limitModel.obstacleBoardAreaCounts.ContainsKey(BoardManager.Instance.activeBoardAreaIndex) 
                && limitModel.obstacleBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex]
                    .ContainsKey(obstacleType))
            {
                limitModel.obstacleBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex][obstacleType]--;

                if (ObstacleManager.Instance.IsTarget(obstacleType))
                {
                }
            }
        }
        
        /// <summary>
        /// Returns false as soon as the active board area still holds something a current target
        /// needs: a counted obstacle or drop of a target type, a cupcake or smoothie block at a
        /// valid position, a gnome anywhere on the board, or carpets that cover some but not all
        /// base squares. It returns true only when none of these hold.
        /// </summary>
        public bool CheckBoardAreaLimits()
        { 
            if(CheckObstacleTargetBoardArea(TargetType.Box, ObstacleType.Box1, ObstacleType.Box2, 
                   ObstacleType.Box3, ObstacleType.Box4, ObstacleType.Box5))
            {
                return false;
            }
            
            if(CheckObstacleTargetBoardArea(TargetType.Biscuit, ObstacleType.Biscuit1, 
                   ObstacleType.Biscuit2, ObstacleType.Biscuit3))
            {
                return false;
            }
            
            if(CheckObstacleTargetBoardArea(TargetType.Chain, ObstacleType.Chain1, 
                   ObstacleType.Chain2))
            {
                return false;
            }

            if(CheckObstacleTargetBoardArea(TargetType.Coconut, ObstacleType.Coconut1, 
                   ObstacleType.Coconut2, ObstacleType.Coconut3))
            {
                return false;
            }
            
            if(CheckObstacleTargetBoardArea(TargetType.Stone, ObstacleType.Stone1, 
                   ObstacleType.Stone2, ObstacleType.Stone3))
            {
                return false;
            }
            
            if(CheckObstacleTargetBoardArea(TargetType.Candle, ObstacleType.Candle1, 
                   ObstacleType.Candle2))
            {
                return false;
            }
            
            if(CheckObstacleTargetBoardArea(TargetType.IceCube, ObstacleType.IceCube1, 
                   ObstacleType.IceCube2))
            {
                return false;
            }
            
            if(CheckObstacleTargetBoardArea(TargetType.Honey, ObstacleType.Honey1, 
                   ObstacleType.Honey2, ObstacleType.Honey3, ObstacleType.Honey4, 
                   ObstacleType.Honey5, ObstacleType.Honey6))
            {
                return false;
            }
            
            if(CheckObstacleTargetBoardArea(TargetType.IceCream, ObstacleType.IceCream1))
            {
                return false;
            }
            
            if(CheckObstacleTargetBoardArea(TargetType.Jam, ObstacleType.Jam1))
            {
                return false;
            }
    
            if(CheckDropTargetBoardArea(TargetType.Almond, DropType.Almond))
            {
                return false;
            }
            
            if(CheckDropTargetBoardArea(TargetType.CookieAnimal1, DropType.CookieAnimal1))
            {
                return false;
            }
            
            if(CheckDropTargetBoardArea(TargetType.CookieAnimal2, DropType.CookieAnimal2))
            {
                return false;
            }
            
            if(CheckDropTargetBoardArea(TargetType.CookieAnimal3, DropType.CookieAnimal3))
            {
                return false;
            }
            
            if(CheckDropTargetBoardArea(TargetType.AnyCookie, DropType.CookieAnimal1, 
                   DropType.CookieAnimal2, DropType.CookieAnimal3))
            {
                return false;
            }
            
            if(CheckDropTargetBoardArea(TargetType.AnyCookie, DropType.CookieAnimal1, 
                   DropType.CookieAnimal2, DropType.CookieAnimal3))
            {
                return false;
            }
            
            //non-generic table spawn targets
            //Cupcake
            if (TargetManager.Instance.IsTarget(TargetType.Cupcake))
            {
                foreach (var pos in BlockManager.Instance.blockModels.Keys)
                {
                    var blockModel = BlockManager.Instance.blockModels[pos];
                
                    if (blockModel.type == BlockType.CupcakeBlock 
                        && BoardManager.Instance.ValidatePosition(pos))
                    {
                        return false;
                    }
                }
            }
            
            //Smoothie
            if (TargetManager.Instance.IsTarget(TargetType.Smoothie))
            {
                foreach (var pos in BlockManager.Instance.blockModels.Keys)
                {
                    var blockModel = BlockManager.Instance.blockModels[pos];
                
                    if (blockModel.type == BlockType.SmoothieBlock 
                        && BoardManager.Instance.ValidatePosition(pos))
                    {
                        return false;
                    }
                }
            }
            
            //non-generic container spawn targets
            //Gnome
            if (TargetManager.Instance.IsTarget(TargetType.Gnome))
            {
                foreach (SquareModel squareModel in BoardManager.Instance)
                { 
                    if (GnomeManager.Instance.ContainsGnome(squareModel.pos))
                    {
                        return false;
                    }
                }
            }
            
            //non-generic carpet spawn targets
            //Carpet
            if (TargetManager.Instance.IsTarget(TargetType.Carpet))
            {
                // Counts base squares and those with a carpet. Example: 40 base squares with 12
                // carpeted returns false, while 0 or 40 carpeted passes.
                int totalCarpetCount = 0;
                int carpetOnCellCount = 0;

                foreach (SquareModel squareModel in BoardManager.Instance)
                {
                    if (squareModel.type == SquareType.Base)
                    {
                        totalCarpetCount++;

                        if (CarpetManager.Instance.HasCarpet(squareModel.pos))
                        {
                            carpetOnCellCount++;
                        }
                    }
                }

                if (carpetOnCellCount > 0 && totalCarpetCount != carpetOnCellCount)
                {
                    return false;
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// True only when the active area has a count table, the target is active and can still
        /// take more with commits, and at least one listed type has a count above zero.
        /// </summary>
        private bool CheckObstacleTargetBoardArea(TargetType targetType, params ObstacleType[] obstacleTypes)
        {
            if (limitModel.obstacleBoardAreaCounts.ContainsKey(BoardManager.Instance.activeBoardAreaIndex)
                && TargetManager.Instance.IsTarget(targetType) 
                && TargetManager.Instance.CanAddWithCommits(targetType))
            {
                var obstacles = limitModel.obstacleBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex];
                int typeCount = 0;

                foreach (var oT in obstacleTypes)
                {
                    typeCount += Convert.ToInt32(obstacles.ContainsKey(oT) && obstacles[oT] > 0);
                }

                if (typeCount > 0)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Unlike the obstacle version, this checks only that the target is active, not
        /// CanAddWithCommits.
        /// </summary>
        private bool CheckDropTargetBoardArea(TargetType targetType, params DropType[] dropTypes)
        {
            if (TargetManager.Instance.IsTarget(targetType)
                && limitModel.dropBoardAreaCounts.ContainsKey(BoardManager.Instance.activeBoardAreaIndex))
            {
                var drops = limitModel.dropBoardAreaCounts[BoardManager.Instance.activeBoardAreaIndex];
                int dropCount = 0;

                foreach (var dt in dropTypes)
                {
                    dropCount += Convert.ToInt32(drops.ContainsKey(dt) && drops[dt] > 0);
                }

                if (dropCount > 0)
                {
                    return true;
                }
            }

            return false;
        }

        [Obsolete("Portallar icin gecici cozum, kullanma")]
        public void DeleteFromLevelCounter(DropType dropType)
        {
            if (limitModel.dropLevelCounts.ContainsKey(dropType))
            {
                limitModel.dropLevelCounts[dropType]--;
            }
        }

        [Obsolete("Portallar icin gecici cozum, kullanma")]
        public void DeleteFromLevelCounter(ObstacleType obstacleType)
        {
            if (limitModel.obstacleLevelCounts.ContainsKey(obstacleType))
            {
                limitModel.obstacleLevelCounts[obstacleType]--;
            }
        }

        /// <summary>
        /// Passes while the on-board count is below the cap. Example: boardLimit 3 with 3 on the
        /// board returns false. Types without a configured limit always pass.
        /// </summary>
        public bool CheckBoardLimit(DropType dropType)
        {
            if (limitModel.dropLimits.ContainsKey(dropType))
            {
                return limitModel.dropLimits[dropType].boardLimit > GetBoardCount(dropType);
            }

            return true;
        }

        /// <summary>
        /// A negative levelLimit means no cap. Example: levelLimit 10 with 10 created this level
        /// returns false.
        /// </summary>
        public bool CheckLevelLimit(DropType dropType)
        {
            if (limitModel.dropLimits.ContainsKey(dropType))
            {
                return limitModel.dropLimits[dropType].levelLimit < 0 || limitModel.dropLimits[dropType].levelLimit >
                    GetLevelCount(dropType);
            }

            return true;
        }

        public bool CheckBoardLimit(ObstacleType type)
        {
            var obstacleType = type.GetBaseType();

            if (limitModel.obstacleLimits.ContainsKey(obstacleType))
            {
                return limitModel.obstacleLimits[obstacleType].boardLimit > GetBoardCount(obstacleType);
            }

            return true;
        }

        public bool CheckLevelLimit(ObstacleType type)
        {
            var obstacleType = type.GetBaseType();

            if (limitModel.obstacleLimits.ContainsKey(obstacleType))
            {
                return limitModel.obstacleLimits[obstacleType].levelLimit < 0
                       || limitModel.obstacleLimits[obstacleType].levelLimit > GetLevelCount(obstacleType);
            }

            return true;
        }

        /// <summary>
        /// Types never counted return 0 rather than throwing.
        /// </summary>
        public int GetBoardCount(DropType dropType)
        {
            if (limitModel.dropBoardCounts.ContainsKey(dropType))
            {
                return limitModel.dropBoardCounts[dropType];
            }

            return 0;
        }

        public int GetLevelCount(DropType dropType)
        {
            if (limitModel.dropLevelCounts.ContainsKey(dropType))
            {
                return limitModel.dropLevelCounts[dropType];
            }

            return 0;
        }

        public int GetBoardCount(ObstacleType type)
        {
            var obstacleType = type.GetBaseType();
            
            if (limitModel.obstacleBoardCounts.ContainsKey(obstacleType))
            {
                return limitModel.obstacleBoardCounts[obstacleType];
            }

            return 0;
        }

        public int GetLevelCount(ObstacleType type)
        {
            var obstacleType = type.GetBaseType();
            
            if (limitModel.obstacleLevelCounts.ContainsKey(obstacleType))
            {
                return limitModel.obstacleLevelCounts[obstacleType];
            }

            return 0;
        }
    }
}
