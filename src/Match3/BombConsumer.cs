/*
 * Runs the bomb power-up and the bomb-plus-bomb combo as staged explosions. Each consume method
 * first locks every square it will hit. It then hands a chain of callbacks to the animation
 * helper, and those callbacks trigger one ring of squares around the centre per stage. At the end
 * it releases the locks and asks gravity to re-check the affected squares. Ring positions come
 * from the GetXRingForBomb helpers, which list fixed offsets and keep only valid squares whose
 * type is not None; the ring just past the triggered ones is only shaken through ShakeByBomb.
 * Carpet spreading is decided once per explosion and applied ring by ring through CheckCarpet.
 */
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// Has no fields: all per-explosion state lives in locals captured by the animation callbacks,
    /// so two explosions in flight do not share anything through this object.
    /// </summary>
    public class BombConsumer : IPowerUpConsumer
    {
        /// <summary>
        /// Single bomb at position: triggers rings one and two and shakes ring three. The bomb
        /// square and rings one and two stay locked from now until the last stage, so nothing else
        /// acts on them mid-animation.
        /// </summary>
        public void ConsumeBomb(SquarePosition position)
        {
            // Rings one and two together, at most 8 + 12 = 20 positions. Fewer near an edge or
            // around None squares.
            List<SquarePosition> positionsToRemove = GetBombTriggerPositions(position);

            // Every lock and unlock in this method uses this same key, built from the position's
            // string form plus a fixed suffix, so each release pairs with the lock taken here.
            BoardManager.Instance.LockSquare(position, position + "ConsumeBombInit");
            BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumeBombInit");

            // Set in the first-ring callback and read again in the second-ring one. It therefore
            // only holds the real value if the stage callbacks run in the order they are listed.
            bool carryCarpet = false;

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateBomb(position,
                (parameters) => {},
                () =>
                {
                    BoardManager.Instance.AnimateSquareView(position);
                },
                () =>
                {
                    var firstRingForBomb = GetFirstRingForBomb(position);
                    // Carpet eligibility is read once, before the bomb square itself is triggered
                    // just below, and that answer is reused for ring two.
                    carryCarpet = CarpetManager.Instance.CanSpreadCarpet(position);
                    CheckCarpet(carryCarpet, position, firstRingForBomb);

                    // The bomb's own square is triggered in the first-ring stage, together with
                    // its neighbours, not in a stage of its own.
                    TriggerRouter.Trigger(position,
                        TriggerSource.PowerUp,
                        DropType.Bomb);

                    // The bomb square is released here rather than at the end. The final stage
                    // unlocks it again together with the rings.
                    BoardManager.Instance.UnlockSquare(position, position + "ConsumeBombInit");

                    foreach (var firstRingForBombPosition in firstRingForBomb)
                    {
                        // Each ring square is unlocked only around its TriggerByBomb call and then
                        // locked again, so it stays held until the final stage releases the whole
                        // list.
                        BoardManager.Instance.UnlockSquare(firstRingForBombPosition, position + "ConsumeBombInit");
                        PowerUpManager.Instance.TriggerByBomb(1, position, firstRingForBombPosition);
                        BoardManager.Instance.LockSquare(firstRingForBombPosition, position + "ConsumeBombInit");
                    }

                    // Wall hits for the centre and ring one happen after the square triggers of
                    // this stage.
                    WallManager.Instance.TriggerBaseWallPositions(position);
                    WallManager.Instance.TriggerFirstRingWallPositions(position);
                },
                () =>
                {
                    // Ring two is recomputed from the board at this point rather than reused from
                    // positionsToRemove, so it reflects the board as it stands when this stage
                    // runs.
                    var secondRingForBomb = GetSecondRingForBomb(position);
                    CheckCarpet(carryCarpet, position, secondRingForBomb);

                    foreach (var secondRingForBombPosition in secondRingForBomb)
                    {
                        BoardManager.Instance.UnlockSquare(secondRingForBombPosition, position + "ConsumeBombInit");
                        PowerUpManager.Instance.TriggerByBomb(2, position, secondRingForBombPosition);
                        BoardManager.Instance.LockSquare(secondRingForBombPosition, position + "ConsumeBombInit");
                    }
                    
                    WallManager.Instance.TriggerSecondRingWallPositions(position);
                },
                () =>
                {
                    // Ring three was never locked or triggered by this bomb. Its squares are only
                    // shaken, and ShakeByBomb skips any that some other action has locked. No
                    // carpet or wall step runs for this ring.
                    var thirdRingForBomb = GetThirdRingForBomb(position);
                    
                    foreach (var thirdRingForBombPosition in thirdRingForBomb)
                    {
                        ShakeByBomb(3, position, thirdRingForBombPosition);
                    }
                },
                () =>
                {
                    // The centre is appended so gravity re-checks it along with rings one and two;
                    // UnlockSquares then releases all of them under the shared key.
                    positionsToRemove.Add(position);
                    BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumeBombInit");
                    GravityManager.Instance.CheckSquareGravities(positionsToRemove);
                },
                () => { }
            );
        }
        /// <summary>
        /// Two bombs combined: the explosion is centred on comboPosition and reaches one ring
        /// further than a single bomb. Rings one to three are triggered and ring four is shaken.
        /// Both swapped squares are locked until the first-ring stage.
        /// </summary>
        public void ConsumeBombBomb(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            // The secondary square doubles as the square the early shake radiates from and the one
            // appended to the unlock list at the end.
            var lockedSquare = secondaryPosition;

            // Rings one to three around comboPosition, at most 8 + 12 + 16 = 36 positions.
            List<SquarePosition> positionsToRemove = GetBombBombTriggerPositions(comboPosition);

            BoardManager.Instance.LockSquare(primaryPosition, comboPosition + "ConsumeBombBombInit");
            BoardManager.Instance.LockSquare(secondaryPosition, comboPosition + "ConsumeBombBombInit");
            BoardManager.Instance.LockSquares(positionsToRemove, comboPosition + "ConsumeBombBombInit");

            bool carryCarpet = false;

            // The animation plays at the secondary square, and the offset from primary to
            // secondary gives the helper the swap direction.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateBombBomb(secondaryPosition, secondaryPosition - primaryPosition,
                (parameters) =>
                {
                    // The first parameterised callback shakes squares near the secondary square,
                    // using whatever parameters the helper passes in.
                    PowerUpManager.Instance.ShakeAllClose(lockedSquare, parameters);
                },
                (parameters) => {},
                () =>
                {
                    BoardManager.Instance.AnimateSquareView(secondaryPosition);
                },
                () =>
                {
                    var firstRingForBomb = GetFirstRingForBomb(comboPosition);
                    // Read once before any trigger in this stage and reused by rings two and
                    // three.
                    carryCarpet = CarpetManager.Instance.CanSpreadCarpet(comboPosition);
                    CheckCarpet(carryCarpet, comboPosition, firstRingForBomb);

                    // Both swapped squares are released before the secondary one is triggered.
                    // Only the secondary square gets a TriggerRouter call, and that call is not on
                    // comboPosition.
                    BoardManager.Instance.UnlockSquare(primaryPosition, comboPosition + "ConsumeBombBombInit");
                    BoardManager.Instance.UnlockSquare(secondaryPosition, comboPosition + "ConsumeBombBombInit");

                    TriggerRouter.Trigger(secondaryPosition,
                        TriggerSource.PowerUp,
                        DropType.Bomb);

                    foreach (var firstRingForBombPosition in firstRingForBomb)
                    {
                        BoardManager.Instance.UnlockSquare(firstRingForBombPosition, comboPosition + "ConsumeBombBombInit");
                        // Same unlock, trigger, relock pattern as the single bomb, with the stage
                        // number telling TriggerByBomb which ring the square is in.
                        PowerUpManager.Instance.TriggerByBomb(1, comboPosition, firstRingForBombPosition);
                        BoardManager.Instance.LockSquare(firstRingForBombPosition, comboPosition + "ConsumeBombBombInit");
                    }
                    
                    WallManager.Instance.TriggerBaseWallPositions(comboPosition);
                    WallManager.Instance.TriggerFirstRingWallPositions(comboPosition);
                },
                () =>
                {
                    var secondRingForBomb = GetSecondRingForBomb(comboPosition);
                    CheckCarpet(carryCarpet, comboPosition, secondRingForBomb);

                    foreach (var secondRingForBombPosition in secondRingForBomb)
                    {
                        BoardManager.Instance.UnlockSquare(secondRingForBombPosition, comboPosition + "ConsumeBombBombInit");
                        PowerUpManager.Instance.TriggerByBomb(2, comboPosition, secondRingForBombPosition);
                        BoardManager.Instance.LockSquare(secondRingForBombPosition, comboPosition + "ConsumeBombBombInit");
                    }
                    
                    WallManager.Instance.TriggerSecondRingWallPositions(comboPosition);
                },
                () =>
                {
                    var thirdRingForBomb = GetThirdRingForBomb(comboPosition);
                    // Unlike the single bomb, the third ring here gets carpet, bomb triggers and a
                    // third-ring wall pass.
                    CheckCarpet(carryCarpet, comboPosition, thirdRingForBomb);
                    
                    foreach (var thirdRingForBombPosition in thirdRingForBomb)
                    {
                        BoardManager.Instance.UnlockSquare(thirdRingForBombPosition, comboPosition + "ConsumeBombBombInit");
                        PowerUpManager.Instance.TriggerByBomb(3, comboPosition, thirdRingForBombPosition);
                        BoardManager.Instance.LockSquare(thirdRingForBombPosition, comboPosition + "ConsumeBombBombInit");
                    }
                    
                    WallManager.Instance.TriggerThirdRingWallPositions(comboPosition);
                },
                () =>
                {
                    // Ring four is up to 20 squares, none of them locked by this combo, and each
                    // is only shaken.
                    var fourthRingForBombPositions = GetFourthRingForBomb(comboPosition);
                    
                    foreach (var fourthRingForBombPosition in fourthRingForBombPositions)
                    {
                        ShakeByBomb(4, comboPosition, fourthRingForBombPosition);
                    }
                },
                () =>
                {
                    // Only the secondary square is appended. The primary square was released in
                    // the first-ring stage and is not in this list, so gravity is not asked to
                    // re-check it here.
                    positionsToRemove.Add(lockedSquare);
                    BoardManager.Instance.UnlockSquares(positionsToRemove, comboPosition + "ConsumeBombBombInit");
                    GravityManager.Instance.CheckSquareGravities(positionsToRemove);
                },
                () => { }
            );
        }

        /// <summary>
        /// Does nothing when carryCarpet is false or positions is empty; otherwise it asks the
        /// carpet manager to try spreading from sourcePosition to each position in list order.
        /// </summary>
        private void CheckCarpet(bool carryCarpet, SquarePosition sourcePosition, List<SquarePosition> positions)
        {
            if (carryCarpet)
            {
                foreach (var position in positions)
                {
                    CarpetManager.Instance.TryCreateCarpet(sourcePosition, position);
                }
            }
        }

        /// <summary>
        /// Visual-only reaction for squares just outside the triggered rings. Locked squares are
        /// skipped entirely, so squares busy with another action are not animated.
        /// </summary>
        private void ShakeByBomb(int stage, SquarePosition bombPosition, SquarePosition position)
        {
            if (!BoardManager.Instance.IsLocked(position))
            {
                var square = BoardManager.Instance.GetSquare(position);

                ContainerController containerController = ContainerManager.Instance.GetContainerController(square);

                // A drop with no obstacle gets the bomb-stage destroy animation for this stage;
                // the false flag and the empty callbacks are passed as they stand.
                if (square.HasDrop() && !square.HasObstacle())
                {
                    containerController.dropController.AnimateBombStageDestroy(stage, false, bombPosition, position,
                        () => {},
                        () => {});
                } 
                else if(square.HasObstacle())
                {
                    // With an obstacle, only the prior obstacle reacts. Any obstacle type other
                    // than Candle1, Chain1 or Chain2 gets no animation.
                    ObstacleModel obstacleModel = square.container.GetPriorObstacle();

                    switch (obstacleModel.type)
                    {
                        case ObstacleType.Candle1:
                            (containerController.obstacleControllers[obstacleModel] as CandleObstacleController).AnimateFireworkShake(position, bombPosition, position - bombPosition);
                            break;
                        case ObstacleType.Chain2:
                        case ObstacleType.Chain1:
                            (containerController.obstacleControllers[obstacleModel] as ChainObstacleController).AnimateClick();
                            break;
                    }
                }
                
                // Checked whether or not the square had a drop or an obstacle, so a block on the
                // square always gets its click animation.
                var block = BlockManager.Instance.GetBlock(position);

                if (block != null)
                {
                    var blockController = BlockManager.Instance.GetBlockController(block);
                    blockController.AnimateClick();
                }
            }
        }
        
        /// <summary>
        /// Area a single bomb locks and later frees: ring one followed by ring two.
        /// </summary>
        private List<SquarePosition> GetBombTriggerPositions(SquarePosition self)
        {
            List<SquarePosition> squarePositionForBomb = new List<SquarePosition>();
            squarePositionForBomb.AddRange(GetFirstRingForBomb(self));
            squarePositionForBomb.AddRange(GetSecondRingForBomb(self));

            return squarePositionForBomb;
        }

        /// <summary>
        /// Area the bomb-bomb combo locks and later frees: rings one to three in that order.
        /// </summary>
        private List<SquarePosition> GetBombBombTriggerPositions(SquarePosition self)
        {
            List<SquarePosition> squarePositionForBomb = new List<SquarePosition>();
            squarePositionForBomb.AddRange(GetFirstRingForBomb(self));
            squarePositionForBomb.AddRange(GetSecondRingForBomb(self));
            squarePositionForBomb.AddRange(GetThirdRingForBomb(self));

            return squarePositionForBomb;
        }

        /// <summary>
        /// The eight neighbours: one step in each of the four straight and four diagonal
        /// directions.
        /// </summary>
        private List<SquarePosition> GetFirstRingForBomb(SquarePosition self)
        {
            List<SquarePosition> squarePositionsForBomb = new List<SquarePosition>();
            List<SquarePosition> destroyedPositionsForBomb = new List<SquarePosition>();

            squarePositionsForBomb.Add(self + SquarePosition.Up);
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight);
            squarePositionsForBomb.Add(self + SquarePosition.Left);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft);
            squarePositionsForBomb.Add(self + SquarePosition.Right);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight);
            squarePositionsForBomb.Add(self + SquarePosition.Down);

            foreach (SquarePosition squarePosition in squarePositionsForBomb)
            {
                // ValidatePosition runs first, and the && stops GetSquare from being called on a
                // rejected position. Near an edge the result is shorter than eight and can be
                // empty.
                if (BoardManager.Instance.ValidatePosition(squarePosition) 
                    && BoardManager.Instance.GetSquare(squarePosition).type != SquareType.None)
                {
                    destroyedPositionsForBomb.Add(squarePosition);
                }
            }

            return destroyedPositionsForBomb;
        }


        /// <summary>
        /// Twelve cells two steps out: two straight steps in each direction, plus the two cells
        /// beside each of those. The four cells two diagonal steps out are left to ring three.
        /// </summary>
        private List<SquarePosition> GetSecondRingForBomb(SquarePosition self)
        {
            List<SquarePosition> squarePositionsForBomb = new List<SquarePosition>();
            List<SquarePosition> destroyedPositionsForBomb = new List<SquarePosition>();
            
            squarePositionsForBomb.Add(self + SquarePosition.Up * 2);
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft + SquarePosition.Up);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight + SquarePosition.Up);
            squarePositionsForBomb.Add(self + SquarePosition.Left * 2);
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft + SquarePosition.Left);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft + SquarePosition.Left);
            squarePositionsForBomb.Add(self + SquarePosition.Right * 2);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight + SquarePosition.Right);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight + SquarePosition.Right);
            squarePositionsForBomb.Add(self + SquarePosition.Down * 2);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft + SquarePosition.Down);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight + SquarePosition.Down);

            foreach (SquarePosition squarePosition in squarePositionsForBomb)
            {
                if (BoardManager.Instance.ValidatePosition(squarePosition) 
                    && BoardManager.Instance.GetSquare(squarePosition).type != SquareType.None)
                {
                    destroyedPositionsForBomb.Add(squarePosition);
                }
            }

            return destroyedPositionsForBomb;
        }

        /// <summary>
        /// Sixteen cells three steps out: three straight steps, two cells beside each of those, and
        /// the four cells two diagonal steps away.
        /// </summary>
        private List<SquarePosition> GetThirdRingForBomb(SquarePosition self)
        {
            List<SquarePosition> squarePositionsForBomb = new List<SquarePosition>();
            List<SquarePosition> destroyedPositionsForBomb = new List<SquarePosition>();

            squarePositionsForBomb.Add(self + SquarePosition.Up * 3);
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft + SquarePosition.Up * 2);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight + SquarePosition.Up * 2);
            squarePositionsForBomb.Add(self + SquarePosition.Left * 3);
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft + SquarePosition.Left * 2);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft + SquarePosition.Left * 2);
            squarePositionsForBomb.Add(self + SquarePosition.Right * 3);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight + SquarePosition.Right * 2);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight + SquarePosition.Right * 2);
            squarePositionsForBomb.Add(self + SquarePosition.Down * 3);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft + SquarePosition.Down * 2);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight + SquarePosition.Down * 2);
            // These four double-diagonal corners belong to this ring rather than ring two.
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft * 2);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight * 2);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft * 2);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight * 2);

            foreach (SquarePosition squarePosition in squarePositionsForBomb)
            {
                if (BoardManager.Instance.ValidatePosition(squarePosition) 
                    && BoardManager.Instance.GetSquare(squarePosition).type != SquareType.None)
                {
                    destroyedPositionsForBomb.Add(squarePosition);
                }
            }

            return destroyedPositionsForBomb;
        }

        /// <summary>
        /// Twenty cells for the shake-only edge of the combo: four straight steps (Up plus Up * 3),
        /// one cell beside each of those on both sides, and two cells next to each double-diagonal
        /// corner.
        /// </summary>
        private List<SquarePosition> GetFourthRingForBomb(SquarePosition self)
        {
            List<SquarePosition> squarePositionsForBomb = new List<SquarePosition>();
            List<SquarePosition> destroyedPositionsForBomb = new List<SquarePosition>();

            squarePositionsForBomb.Add(self + SquarePosition.Up +  SquarePosition.Up * 3);
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft +  SquarePosition.Up * 3);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight +  SquarePosition.Up * 3);
            squarePositionsForBomb.Add(self + SquarePosition.Left +  SquarePosition.Left * 3);
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft +  SquarePosition.Left * 3);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft +  SquarePosition.Left * 3);
            squarePositionsForBomb.Add(self + SquarePosition.Right +  SquarePosition.Right * 3);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight +  SquarePosition.Right * 3);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight +  SquarePosition.Right * 3);
            squarePositionsForBomb.Add(self + SquarePosition.Down +  SquarePosition.Down * 3);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft +  SquarePosition.Down * 3);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight +  SquarePosition.Down * 3);
            // Each double-diagonal corner plus one more straight step outward gives the two cells
            // that fill the gap between the straight arms and the corners.
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft * 2 + SquarePosition.Up);
            squarePositionsForBomb.Add(self + SquarePosition.TopLeft * 2 + SquarePosition.Left);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight * 2 + SquarePosition.Up);
            squarePositionsForBomb.Add(self + SquarePosition.TopRight * 2 + SquarePosition.Right);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft * 2 + SquarePosition.Down);
            squarePositionsForBomb.Add(self + SquarePosition.BottomLeft * 2 + SquarePosition.Left);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight * 2 + SquarePosition.Down);
            squarePositionsForBomb.Add(self + SquarePosition.BottomRight * 2 + SquarePosition.Right);

            foreach (SquarePosition squarePosition in squarePositionsForBomb)
            {
                if (BoardManager.Instance.ValidatePosition(squarePosition) 
                    && BoardManager.Instance.GetSquare(squarePosition).type != SquareType.None)
                {
                    destroyedPositionsForBomb.Add(squarePosition);
                }
            }

            return destroyedPositionsForBomb;
        }

        /// <summary>
        /// Nothing to reset, because the class keeps no state between calls.
        /// </summary>
        public void Clear()
        {
        }
    }
}
