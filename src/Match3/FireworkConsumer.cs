/*
 * Clears whole board rows and columns for line power-ups and their combos. ConsumeFirework does
 * the work for one line: it finds the non-empty squares of the row or column and locks them. It
 * then hands the animation helper two callbacks. The first fires as the effect reaches a square
 * and triggers it; the second fires as the effect finishes there and handles unlocking, gravity
 * and local match checks. The combo methods start several lines with gravity off and count their
 * triggerComplete callbacks, and once every line has reported they run one gravity pass over all
 * of their squares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Engine;
using Prime31;
using FluxCore;
using DG.Tweening;
using ZalvevoInterface.Monetization;
using RSG;
using ZalvevoMatch;
using ZalvevoMatch.PowerUps;


namespace Match3
{
    /// <summary>
    /// Holds no state of its own; every counter and flag lives in locals captured by the callbacks
    /// of a single ConsumeFirework call, so lines running at the same time never share progress.
    /// </summary>
    public class FireworkConsumer : IPowerUpConsumer
    {
        public FireworkConsumer()
        {

        }

        /// <summary>
        /// Plays the overall power-up effect and then runs the same per-line logic the combos use,
        /// passing the gravity flag and both completion callbacks through unchanged.
        /// </summary>
        public void ConsumeFireworkPowerUp(SquarePosition position, DropType fireworkType, bool checkGravity = true, Action boardComplete = null, Action triggerComplete = null)
        {
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateFireworkPowerUpEffect(fireworkType, position);

            ConsumeFirework(position, fireworkType, checkGravity, boardComplete, triggerComplete);
        }

        void ConsumeFirework(SquarePosition position, DropType fireworkType, bool checkGravity = true, Action boardComplete = null, Action triggerComplete = null)
        {
            // The list keeps scan order and sets the count both callbacks compare against; the set
            // gives fast membership tests inside the callbacks.
            List<SquarePosition> positionsToRemove = GetFireworkTriggerPositions(position, fireworkType);
            HashSet<SquarePosition> positionToRemoveSet = new HashSet<SquarePosition>(positionsToRemove);
            SquarePosition self = position;
            // The lock key is the origin joined with the method name, and every unlock below
            // builds the same key so that it releases this lock.
            BoardManager.Instance.LockSquares(positionsToRemove, self + nameof(ConsumeFirework));

            List<SquarePosition> shakePositions = new List<SquarePosition>();

            // Shaken neighbours run across the line: a horizontal line shakes the squares above
            // and below each hit square, and a vertical line shakes those to its left and right.
            if (fireworkType == DropType.FireworkHorizontal)
                shakePositions.Add(SquarePosition.Up);
            if (fireworkType == DropType.FireworkHorizontal)
                shakePositions.Add(SquarePosition.Down);
            if (fireworkType == DropType.FireworkVertical)
                shakePositions.Add(SquarePosition.Left);
            if (fireworkType == DropType.FireworkVertical)
                shakePositions.Add(SquarePosition.Right);

            // triggeredCount counts squares the travelling effect has reached and drives
            // boardComplete; completeTriggeredCount counts squares whose effect has finished and
            // drives unlocking, gravity and triggerComplete.
            int triggeredCount = 0;
            int completeTriggeredCount = 0;
            // failLeft covers negative indices (left or down) and failRight covers positive ones
            // (right or up); once a side is set, later squares on that side are only unlocked and
            // counted, not triggered.
            bool failLeft = false;
            bool failRight = false;
            bool carryCarpetLeft = false;
            bool carryCarpetRight = false;

            // A spreadable carpet on the origin lets both sides lay carpet from their first square
            // onward.
            if (CarpetManager.Instance.HasCarpet(position) && CarpetManager.Instance.CanSpreadCarpet(position))
            {
                carryCarpetLeft = true;
                carryCarpetRight = true;
            }

            List<GameObject> fireworks = new List<GameObject>();

            // The lambdas capture the fireworks variable, so they see the list returned here;
            // element 0 is the negative-side effect and element 1 the positive-side one, matching
            // the FailFirework calls.
            fireworks = PowerUpManager.Instance.powerUpAnimationHelper.AnimateFirework(fireworkType, position, (index, direction) =>
            {
                // index is a signed offset from the origin along diffPos; for a horizontal line at
                // (3,5), index -2 maps to (1,5) and index 2 to (5,5).
                SquarePosition diffPos = fireworkType == DropType.FireworkVertical ? SquarePosition.Up : SquarePosition.Right;

                int col = position.col + diffPos.col * index;
                int row = position.row + diffPos.row * index;

                if (BoardManager.Instance.ValidatePosition(col, row))
                {
                    SquarePosition squarePosition = SquarePosition.New(col, row);

                    // This is the square one step further along the direction of travel, used as
                    // the other side of the wall to damage.
                    int colB = position.col + diffPos.col * (index + direction);
                    int rowB = position.row + diffPos.row * (index + direction);

                    SquarePosition squarePositionWall = SquarePosition.New(colB, rowB);

                    if (positionToRemoveSet.Contains(squarePosition))
                    {
                        // Squares past a blocked point are still counted, so boardComplete can
                        // fire once the count reaches the list size.
                        if (index < 0 && failLeft)
                        {
                            BoardManager.Instance.UnlockSquare(squarePosition, self + nameof(ConsumeFirework));
                            triggeredCount++;

                            if (triggeredCount == positionsToRemove.Count && boardComplete != null)
                                boardComplete();

                            return;
                        }
                        else if (index > 0 && failRight)
                        {
                            BoardManager.Instance.UnlockSquare(squarePosition, self + nameof(ConsumeFirework));
                            triggeredCount++;

                            if (triggeredCount == positionsToRemove.Count && boardComplete != null)
                                boardComplete();

                            return;
                        }
                        else
                        {
                            // The obstacle is read before the trigger runs, because triggering may
                            // change what sits on the square.
                            var obstacle = ObstacleManager.Instance.GetPriorObstacle(squarePosition);

                            foreach (var shakePosition in shakePositions)
                            {
                                ShakeFireworkClose(position, squarePosition, shakePosition);
                            }

                            bool carpetResult = false;

                            // carpetResult uses the carry state from before this square, so a
                            // square that first enables carrying gets no carpet itself. For
                            // example, if index -1 can carry, carpet starts at index -2.
                            if (index < 0)
                                carpetResult = carryCarpetLeft;
                            else if (index > 0)
                                carpetResult = carryCarpetRight;

                            if (index < 0 && !carryCarpetLeft)
                                carryCarpetLeft = CarpetManager.Instance.CanCarryCarpet(squarePosition);
                            else if (index > 0 && !carryCarpetRight)
                                carryCarpetRight = CarpetManager.Instance.CanCarryCarpet(squarePosition);

                            if (carpetResult)
                                CarpetManager.Instance.CreateCarpetAt(squarePosition);

                            // Triggers the square's content as hit by this firework; with
                            // checkGravity false, gravity is left to the combo's single pass.
                            PowerUpManager.Instance.TriggerByFirework(position, squarePosition, checkGravity);

                            // Only the origin square also hits its surroundings, as a destroyed
                            // drop would.
                            if (index == 0)
                            {
                                TriggerRouter.TriggerAround(squarePosition, TriggerSource.DropDestroy, fireworkType);
                            }

                            triggeredCount++;

                            if (triggeredCount == positionsToRemove.Count && boardComplete != null)
                                boardComplete();

                            // A blocking obstacle stops its side after this square has been hit.
                            // At index 0 neither flag is set, so the origin never stops either
                            // side.
                            if (obstacle != null && obstacle.blockFirework)
                            {
                                if (index < 0)
                                {
                                    failLeft = true;
                                    PowerUpManager.Instance.powerUpAnimationHelper.FailFirework(fireworks[0], squarePosition, fireworkType, true);
                                }
                                else if (index > 0)
                                {
                                    failRight = true;
                                    PowerUpManager.Instance.powerUpAnimationHelper.FailFirework(fireworks[1], squarePosition, fireworkType, false);
                                }
                            }

                            // A stopped side does not damage the wall beyond the blocking square.
                            if ((index < 0 && failLeft) || (index > 0 && failRight))
                                return;

                            WallManager.Instance.DecreaseWallBetween(squarePosition, squarePositionWall);

                            // At the origin the opposite wall is damaged too: with direction +1
                            // and origin (3,5) horizontal, the walls toward (4,5) and toward (4,5)
                            // minus 2×Right = (2,5) are both decreased.
                            if (index == 0)
                                WallManager.Instance.DecreaseWallBetween(squarePosition, squarePositionWall - diffPos * 2);
                        }
                    }
                }

                // With no positions nothing is ever counted, so both completions fire when the
                // effect reaches index 1, whether or not that square is on the board.
                if (index == 1 && positionsToRemove.Count == 0)
                {
                    if (boardComplete != null)
                        boardComplete();

                    if (triggerComplete != null)
                        triggerComplete();
                }
            }, (index, direction) =>
            {
                // Uses the same index-to-square mapping as the trigger callback, so both callbacks
                // agree on which square an index means.
                SquarePosition diffPos = fireworkType == DropType.FireworkVertical ? SquarePosition.Up : SquarePosition.Right;
                int col = position.col + diffPos.col * index;
                int row = position.row + diffPos.row * index;

                if (BoardManager.Instance.ValidatePosition(col, row))
                {
                    SquarePosition squarePosition = SquarePosition.New(col, row);
                    if (positionToRemoveSet.Contains(squarePosition))
                    {
                        completeTriggeredCount++;
                        // Horizontal lines release and drop each square as soon as it finishes;
                        // vertical lines wait until every square has finished so the column is
                        // released and dropped in one pass.
                        if (fireworkType == DropType.FireworkHorizontal)
                            BoardManager.Instance.UnlockSquare(squarePosition, self + nameof(ConsumeFirework));

                        if (fireworkType == DropType.FireworkHorizontal)
                        {
                            if (checkGravity)
                                GravityManager.Instance.CheckSquareGravity(squarePosition);
                        }
                        else if (fireworkType == DropType.FireworkVertical)
                        {
                            if (completeTriggeredCount == positionsToRemove.Count)
                            {
                                BoardManager.Instance.UnlockSquares(positionsToRemove, self + nameof(ConsumeFirework));
                                if (checkGravity)
                                {
                                    // When gravity is on, a second lock on the origin is released
                                    // under a different key ("Self " plus the line type) than the
                                    // one taken above.
                                    BoardManager.Instance.UnlockSquare(position, self + nameof(ConsumeFirework) + "Self " + fireworkType);
                                    GravityManager.Instance.CheckSquareGravities(positionsToRemove);
                                }
                            }
                        }

                        // Once every square has finished, each cleared square gets a local match
                        // check and triggerComplete fires exactly once for this line.
                        if (completeTriggeredCount == positionsToRemove.Count)
                        {
                            foreach (var posToDestroy in positionsToRemove)
                            {
                                MatchManager.Instance.CheckLocalMatch(posToDestroy);
                            }

                            if (triggerComplete != null)
                                triggerComplete();
                        }
                    }
                }


            }, () => { });
        }

        /// <summary>
        /// Combines two line power-ups into three lines: one through the primary square, plus a
        /// full row and a full column through the combo square.
        /// </summary>
        public void ConsumeFireworkFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            DropType extraFireworkType = DropType.FireworkHorizontal;

            // Horizontally adjacent pieces give a vertical extra line, and vertically adjacent
            // ones give a horizontal line. For example, primary (4,2) and secondary (3,2) give
            // diff (1,0), so the primary square gets a vertical line.
            SquarePosition diffPos = primaryPosition - secondaryPosition;

            if (diffPos.row == 0)
                extraFireworkType = DropType.FireworkVertical;
            else if (diffPos.col == 0)
                extraFireworkType = DropType.FireworkHorizontal;

            // 3 lines are created
            // primary position line type
            // comboPosition horizontal
            // comboPosition vertical

            int completeCount = 0;
            // Each of the three lines reports once through triggerComplete; gravity runs only
            // after the third report, because each line is started with gravity off.
            Action fireworkComplete = () =>
            {
                completeCount++;
                if (completeCount == 3)
                    TriggerGravityFireworkFireworkCombo(primaryPosition, comboPosition, extraFireworkType);
            };

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateFireworkFirework(primaryPosition, secondaryPosition, () =>
            {
                // Carpet may spread from the combo square toward both pieces before the lines
                // start.
                CarpetManager.Instance.TryCreateCarpet(comboPosition, primaryPosition);
                CarpetManager.Instance.TryCreateCarpet(comboPosition, secondaryPosition);

                // wait for other to complete to avoid check gravity error
                ConsumeFirework(primaryPosition, extraFireworkType, false, null, fireworkComplete);
                // The combo square gets both a horizontal and a vertical line.
                ConsumeFirework(comboPosition, DropType.FireworkHorizontal, false, null, fireworkComplete);
                ConsumeFirework(comboPosition, DropType.FireworkVertical, false, null, fireworkComplete);

            });
        }

        /// <summary>
        /// Combines a bomb with a line power-up into a plus-shaped sweep three lines wide: three
        /// horizontal lines through and beside the secondary square's row, and three vertical lines
        /// through and beside its column.
        /// </summary>
        public void ConsumeBombFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            // center 1 FireworkHorizontal

            // above/below 2 FireworkHorizontal

            int completeCount = 0;
            // Six lines report here: one centre horizontal line, two side horizontal lines, one
            // centre vertical line and two side vertical lines, in that order across the animation
            // phases below.
            Action fireworkComplete = () =>
            {
                completeCount++;
                if (completeCount == 6)
                    TriggerGravityBombFireworkCombo(secondaryPosition);
            };

            // The helper runs these callbacks as animation phases; the animation direction is the
            // step from the primary square to the secondary square, and the last phase does
            // nothing.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateComboBombFirework(secondaryPosition, secondaryPosition - primaryPosition, () =>
            {
                // Carpet may spread from the centre into all eight neighbours before any line
                // starts.
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Up);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Down);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Left);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Right);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.TopLeft);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.TopRight);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.BottomRight);
                CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.BottomLeft);

                // wait for others to complete to avoid check gravity error
                ConsumeFirework(secondaryPosition, DropType.FireworkHorizontal, false, null, fireworkComplete);
            }, () =>
            {
                // The squares directly above and below are triggered as power-up hits before their
                // own horizontal lines start.
                PowerUpManager.Instance.TriggerByPowerUp(secondaryPosition + SquarePosition.Up, DropType.FireworkHorizontal, nameof(ConsumeBombFirework), false);
                PowerUpManager.Instance.TriggerByPowerUp(secondaryPosition + SquarePosition.Down, DropType.FireworkHorizontal, nameof(ConsumeBombFirework), false);
                ConsumeFirework(secondaryPosition + SquarePosition.Up, DropType.FireworkHorizontal, false, null, fireworkComplete);
                ConsumeFirework(secondaryPosition + SquarePosition.Down, DropType.FireworkHorizontal, false, null, fireworkComplete);
            }, () =>
            {
                ConsumeFirework(secondaryPosition, DropType.FireworkVertical, false, null, fireworkComplete);
            }, () =>
            {
                ConsumeFirework(secondaryPosition + SquarePosition.Left, DropType.FireworkVertical, false, null, fireworkComplete);
                ConsumeFirework(secondaryPosition + SquarePosition.Right, DropType.FireworkVertical, false, null, fireworkComplete);
            }, () => { });
        }

        /// <summary>
        /// Runs one gravity pass over every square the six bomb-firework lines covered; squares
        /// where the lines cross can appear more than once in the list.
        /// </summary>
        void TriggerGravityBombFireworkCombo(SquarePosition centerPosition)
        {
            List<SquarePosition> positions = GetFireworkTriggerPositions(centerPosition, DropType.FireworkHorizontal);

            // The centre is added without the empty-square filter that GetFireworkTriggerPositions
            // applies.
            positions.Add(centerPosition);

            positions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Up, DropType.FireworkHorizontal));
            positions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Down, DropType.FireworkHorizontal));

            positions.AddRange(GetFireworkTriggerPositions(centerPosition, DropType.FireworkVertical));
            positions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Left, DropType.FireworkVertical));
            positions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Right, DropType.FireworkVertical));

            GravityManager.Instance.CheckSquareGravities(positions);
        }

        /// <summary>
        /// Runs one gravity pass over the squares of the combo square's row and column and of the
        /// extra line through the primary square.
        /// </summary>
        void TriggerGravityFireworkFireworkCombo(SquarePosition primaryPosition, SquarePosition comboPosition, DropType extraFireworkType)
        {

            List<SquarePosition> positions = GetFireworkTriggerPositions(comboPosition, DropType.FireworkHorizontal);
            positions.AddRange(GetFireworkTriggerPositions(comboPosition, DropType.FireworkVertical));
            positions.AddRange(GetFireworkTriggerPositions(primaryPosition, extraFireworkType));
            GravityManager.Instance.CheckSquareGravities(positions);
        }

        /// <summary>
        /// Gives feedback to the square next to a hit square; basePosition is the line's origin and
        /// diffPos is the perpendicular step chosen in ConsumeFirework.
        /// </summary>
        public void ShakeFireworkClose(SquarePosition basePosition, SquarePosition center, SquarePosition diffPos)
        {
            SquarePosition squarePos = center + diffPos;

            if (BoardManager.Instance.ValidatePosition(squarePos))
            {
                SquareModel square = BoardManager.Instance.GetSquare(squarePos);
                ContainerController container = ContainerManager.Instance.GetContainerController(square);
                if (container != null)
                {
                    // A free drop shakes; an obstacle square shakes its contents only when its top
                    // obstacle is movable.
                    if (square.HasDrop() && !square.HasObstacle())
                    {
                        container.AnimateFireworkShake(squarePos, diffPos.col, diffPos.row);
                    }
                    else if (square.HasObstacle())
                    {
                        ObstacleModel obstacle = square.container.GetPriorObstacle();
                        if (obstacle.isMovable)
                        {
                            container.AnimateFireworkShake(squarePos, diffPos.col, diffPos.row);
                        }


                        // Candle and chain obstacles also play their own reactions, and the candle
                        // is also given the line's origin.
                        switch (obstacle.type)
                        {
                            case ObstacleType.Candle1:
                                (container.obstacleControllers[obstacle] as CandleObstacleController).AnimateFireworkShake(squarePos, basePosition, diffPos);
                                break;
                            case ObstacleType.Chain1:
                            case ObstacleType.Chain2:
                                (container.obstacleControllers[obstacle] as ChainObstacleController).AnimateClick();
                                break;
                        }
                    }
                }

                // A block on the square plays a click whether or not a container was found.
                BlockModel block = BlockManager.Instance.GetBlock(squarePos);
                if (block != null)
                {
                    BlockManager.Instance.GetBlockController(block).AnimateClick();
                }
            }

        }

        /// <summary>
        /// Lists the origin followed by every square out to both board edges in the line's
        /// direction. For example, with a level width of 8 and a horizontal line at column 3, it
        /// lists self, then columns 4 to 7, then columns 2, 1 and 0, all in the same row.
        /// </summary>
        List<SquarePosition> GetFireworkTriggerPositions(SquarePosition self, DropType primaryType)
        {
            List<SquarePosition> validPositions = new List<SquarePosition>();
            validPositions.Add(self);

            if (primaryType == DropType.FireworkHorizontal)
            {
                // The distance to the edge comes from the current level's width or height, and
                // each candidate square is checked against the board below.
                int rightDistance = FluxCore.SingletonComponent<LevelManager>.Instance.currentLevel.width - self.col - 1;
                int leftDistance = self.col;

                SquarePosition squarePosition = SquarePosition.New(self.col, self.row);
                for (int i = 0; i < rightDistance; i++)
                {
                    squarePosition = squarePosition + SquarePosition.Right;
                    validPositions.Add(squarePosition);
                }

                squarePosition = SquarePosition.New(self.col, self.row);
                for (int i = 0; i < leftDistance; i++)
                {
                    squarePosition = squarePosition + SquarePosition.Left;
                    validPositions.Add(squarePosition);
                }
            }
            else if (primaryType == DropType.FireworkVertical)
            {
                int upDistance = FluxCore.SingletonComponent<LevelManager>.Instance.currentLevel.height - self.row - 1;
                int downDistance = self.row;

                SquarePosition squarePosition = SquarePosition.New(self.col, self.row);
                for (int i = 0; i < upDistance; i++)
                {
                    squarePosition = squarePosition + SquarePosition.Up;
                    validPositions.Add(squarePosition);
                }

                squarePosition = SquarePosition.New(self.col, self.row);
                for (int i = 0; i < downDistance; i++)
                {
                    squarePosition = squarePosition + SquarePosition.Down;
                    validPositions.Add(squarePosition);
                }

            }

            // The filter also applies to the origin, so the result can be empty when every square
            // in the line is of type Empty.
            List<SquarePosition> filteredValidPositions = new List<SquarePosition>();

            // empty squares are not valid
            foreach (var validPosition in validPositions)
            {
                if (BoardManager.Instance.ValidatePosition(validPosition) && BoardManager.Instance.GetSquare(validPosition).type != SquareType.Empty)
                    filteredValidPositions.Add(validPosition);
            }

            return filteredValidPositions;
        }

        /// <summary>
        /// Lists the 3×3 block centred on self, dropping positions outside the board and squares of
        /// type Empty.
        /// </summary>
        List<SquarePosition> GetBombFireworkPositions(SquarePosition self)
        {
            List<SquarePosition> validPositions = new List<SquarePosition>();
            validPositions.Add(self);
            validPositions.Add(self + SquarePosition.Up);
            validPositions.Add(self + SquarePosition.TopLeft);
            validPositions.Add(self + SquarePosition.TopRight);
            validPositions.Add(self + SquarePosition.Left);
            validPositions.Add(self + SquarePosition.Right);
            validPositions.Add(self + SquarePosition.BottomLeft);
            validPositions.Add(self + SquarePosition.BottomRight);
            validPositions.Add(self + SquarePosition.Down);

            List<SquarePosition> filteredValidPositions = new List<SquarePosition>();

            // empty squares are not valid
            foreach (var validPosition in validPositions)
            {
                if (BoardManager.Instance.ValidatePosition(validPosition) && BoardManager.Instance.GetSquare(validPosition).type != SquareType.Empty)
                    filteredValidPositions.Add(validPosition);
            }

            return filteredValidPositions;
        }

        public void Clear()
        {
        }

    }
}
