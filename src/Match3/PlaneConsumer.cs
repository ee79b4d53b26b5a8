/*
 * Launches plane power-ups on a match-3 board. Each consume method locks the squares around the
 * plane's origin and picks a target square by score. It then hands the flight to the animation
 * helper with callbacks that clear the blast area, run gravity and finally hit the target. Targets
 * come from GetTargetForPlane, which scores each playable, unlocked, unreserved square with
 * GetTargetScoreForSquare and picks randomly among the best. Picked squares stay in
 * selectedPlaneTargets until their plane lands, so planes launched close together choose different
 * squares. Combo variants follow the same flow and then fire a firework, a bomb or extra planes at
 * the target.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Reservations live in an instance field, so planes launched through the same instance avoid
    /// each other's targets while planes from another instance do not see them.
    /// </summary>
    public class PlaneConsumer : IPowerUpConsumer
    {
        /// <summary>
        /// Scale factor for anything that advances a level target. Example: a colour drop scores
        /// 11, but 11 * 1000 = 11000 when it is a target, which beats a plain Stone1 obstacle at
        /// 6002.
        /// </summary>
        private readonly int targetMultiplier = 1000;

        /// <summary>
        /// Keys are squares already chosen as a plane's target and not yet hit, which
        /// GetTargetForPlane skips. Values are only ever true, so this works as a set. Each landing
        /// callback removes its own entry.
        /// </summary>
        private Dictionary<SquarePosition, bool> selectedPlaneTargets = new Dictionary<SquarePosition, bool>();

        /// <summary>
        /// Entry point for a plain plane. The blast area is locked with a key built from the
        /// position, and SinglePlane's blast callback unlocks with the identical string, so the two
        /// must stay in step.
        /// </summary>
        public void ConsumePlane(SquarePosition position)
        {
            // Centre plus its four orthogonal neighbours, filtered to valid playable squares.
            var positionsToRemove = GetPlaneTriggerPositions(position);
            BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumePlaneExplosion");

            // The first plane carries the blast list, so only it clears the cross around the
            // origin.
            SinglePlane(position, positionsToRemove);

            // With the double-plane booster, a second plane leaves 0.15 seconds later from the
            // same origin with an empty blast list, so it only hits its own target. The first
            // plane has already reserved its target, so this call to GetTargetForPlane picks
            // another square.
            if (BoosterManager.Instance.IsDoublePlaneActive())
            {
                DOTween.Sequence().AppendInterval(0.15f).OnComplete(() => { SinglePlane(position, new List<SquarePosition>()); });
            }
        }

        /// <summary>
        /// Runs one plane flight: choose and reserve a target, lock it, register an animation, then
        /// pass callbacks to AnimatePlane. The caller must already have locked positionsToRemove
        /// under the "ConsumePlaneExplosion" key, because the blast callback unlocks it with that
        /// key. An empty list makes the blast callback do nothing but trigger walls.
        /// </summary>
        private void SinglePlane(SquarePosition position, List<SquarePosition> positionsToRemove)
        {
            var targetPosition = GetTargetForPlane(position);
            // Reserving first means a plane launched while this one is in the air, such as the
            // delayed booster plane, cannot pick the same square.
            selectedPlaneTargets[targetPosition] = true;

            // The lock is skipped once the board state is Complete, while the landing callback
            // unlocks with the same key in either case.
            if (StateManager.Instance.state != BoardState.Complete)
            {
                BoardManager.Instance.LockSquare(targetPosition, position + "ConsumePlaneTarget");
            }

            // The key returned here is unregistered at the very end of the landing callback, so
            // the tracker counts this plane as running for its whole flight.
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(position + " Plane " + targetPosition);

            // Captured at launch, so the landing callback uses the origin's carpet state from
            // before the flight.
            var hasCarpet = CarpetManager.Instance.HasCarpet(position);
            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(position, targetPosition, true, false, false,
                parameters => { PowerUpManager.Instance.ShakeAllAway(position, parameters); },
                () => { BoardManager.Instance.AnimateSquareView(position); },
                () =>
                {
                    // Blast callback: each square in the cross may receive carpet spread from the
                    // origin and is triggered as a plane hit. Only after that are the cross locks
                    // released and the walls at the origin triggered.
                    foreach (var positionToRemove in positionsToRemove)
                    {
                        CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                        PowerUpManager.Instance.TriggerByPlane(positionToRemove, DropType.Plane);
                    }

                    BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumePlaneExplosion");

                    WallManager.Instance.TriggerBaseWallPositions(position);
                },
                () => { GravityManager.Instance.CheckSquareGravities(positionsToRemove); },
                () => { GravityManager.Instance.CheckSquareGravity(position); },
                () =>
                {
                    // Landing callback: release the target, play its destroy effect, drop the
                    // reservation, copy a carpet if the origin had one, trigger the target as a
                    // plane hit (third argument true, unlike the blast hits), and end the tracked
                    // animation.
                    BoardManager.Instance.UnlockSquare(targetPosition, position + "ConsumePlaneTarget");

                    PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlaneTargetDestroy(targetPosition);

                    // Once removed, later GetTargetForPlane calls may choose this square again.
                    selectedPlaneTargets.Remove(targetPosition);

                    if (hasCarpet)
                    {
                        CarpetManager.Instance.CreateCarpetAt(targetPosition);
                    }

                    PowerUpManager.Instance.TriggerByPlane(targetPosition, DropType.Plane, true);

                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                }, false);
        }

        /// <summary>
        /// Plane-plus-firework combo launched from comboPosition. It follows the plain-plane steps
        /// inline so the landing callback can finish with a firework of fireworkType at the target.
        /// The blast uses its own lock key, matched in the blast callback.
        /// </summary>
        public void ConsumePlaneFirework(SquarePosition planePosition, SquarePosition fireworkPosition, DropType fireworkType, SquarePosition comboPosition)
        {
            var position = comboPosition;
            var positionsToRemove = GetPlaneTriggerPositions(comboPosition);
            BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumePlaneFireworkTarget");

            // The combo's target is chosen and reserved before the booster plane below, so the
            // extra SinglePlane skips it.
            var targetPosition = GetTargetForPlane(comboPosition);
            selectedPlaneTargets[targetPosition] = true;
            // Here the target is locked without the Complete-state check used in SinglePlane.
            BoardManager.Instance.LockSquare(targetPosition, position + "ConsumePlaneTarget");

            var hasCarpet = CarpetManager.Instance.HasCarpet(position);

            // The booster's extra plane starts at once rather than after ConsumePlane's
            // 0.15-second delay, and carries an empty blast list.
            if (BoosterManager.Instance.IsDoublePlaneActive())
            {
                SinglePlane(position, new List<SquarePosition>());
            }

            // The flag triple differs from the bomb combo (true, false, true here versus true,
            // true, false there). The animation helper reads these flags.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(position, targetPosition, true, false, true,
                parameters => { PowerUpManager.Instance.ShakeAllAway(position, parameters); },
                () => { BoardManager.Instance.AnimateSquareView(position); },
                () =>
                {
                    foreach (var positionToRemove in positionsToRemove)
                    {
                        CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                        PowerUpManager.Instance.TriggerByPlane(positionToRemove, DropType.Plane);
                    }

                    BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumePlaneFireworkTarget");

                    WallManager.Instance.TriggerBaseWallPositions(position);
                    // Besides the cross, the origin itself is routed as a power-up trigger of
                    // plane type, which the plain plane does not do.
                    TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Plane);
                },
                () => { GravityManager.Instance.CheckSquareGravities(positionsToRemove); },
                () => { GravityManager.Instance.CheckSquareGravity(position); },
                () =>
                {
                    BoardManager.Instance.UnlockSquare(targetPosition, position + "ConsumePlaneTarget");
                    selectedPlaneTargets.Remove(targetPosition);

                    // Read after unlocking. The square's obstacle and drop decide whether it gets
                    // a direct plane hit before the firework.
                    var targetSquare = BoardManager.Instance.GetSquare(targetPosition);

                    if (hasCarpet)
                    {
                        CarpetManager.Instance.CreateCarpetAt(targetPosition);
                    }

                    // A free drop is triggered first. A square with an obstacle, or one with no
                    // drop, is left to the firework alone. Example: an empty square gets no
                    // TriggerByPlane, only the firework.
                    if (!targetSquare.HasObstacle() && targetSquare.HasDrop())
                    {
                        PowerUpManager.Instance.TriggerByPlane(targetPosition, DropType.Plane);
                    }

                    // The firework is consumed at the target after any direct hit, using the type
                    // passed into the combo.
                    PowerUpManager.Instance.fireworkConsumer.ConsumeFireworkPowerUp(targetPosition, fireworkType, true, null, null);
                }, false);
        }

        /// <summary>
        /// Plane-plus-bomb combo. It takes the same steps in the same order as
        /// ConsumePlaneFirework, but the landing callback ends with a bomb at the target.
        /// </summary>
        public void ConsumePlaneBomb(SquarePosition planePosition, SquarePosition bombPosition, SquarePosition comboPosition)
        {
            var position = comboPosition;
            var positionsToRemove = GetPlaneTriggerPositions(comboPosition);
            BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumePlaneBombTarget");

            var targetPosition = GetTargetForPlane(comboPosition);
            selectedPlaneTargets[targetPosition] = true;
            BoardManager.Instance.LockSquare(targetPosition, position + "ConsumePlaneTarget");

            var hasCarpet = CarpetManager.Instance.HasCarpet(position);

            if (BoosterManager.Instance.IsDoublePlaneActive())
            {
                SinglePlane(position, new List<SquarePosition>());
            }

            // comboPosition here is the same value held in position.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(comboPosition, targetPosition, true, true, false,
                parameters => { PowerUpManager.Instance.ShakeAllAway(position, parameters); },
                () => { BoardManager.Instance.AnimateSquareView(position); },
                () =>
                {
                    foreach (var positionToRemove in positionsToRemove)
                    {
                        CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                        PowerUpManager.Instance.TriggerByPlane(positionToRemove, DropType.Plane);
                    }

                    BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumePlaneBombTarget");

                    WallManager.Instance.TriggerBaseWallPositions(position);
                    TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Plane);
                },
                () => { GravityManager.Instance.CheckSquareGravities(positionsToRemove); },
                () => { GravityManager.Instance.CheckSquareGravity(position); },
                () =>
                {
                    BoardManager.Instance.UnlockSquare(targetPosition, position + "ConsumePlaneTarget");
                    // The reservation is dropped before the target square is inspected and the
                    // bomb goes off.
                    selectedPlaneTargets.Remove(targetPosition);

                    var targetSquare = BoardManager.Instance.GetSquare(targetPosition);

                    if (hasCarpet)
                    {
                        CarpetManager.Instance.CreateCarpetAt(targetPosition);
                    }

                    // As in the firework combo, only a drop with no obstacle on its square gets a
                    // direct plane hit.
                    if (!targetSquare.HasObstacle() && targetSquare.HasDrop())
                    {
                        PowerUpManager.Instance.TriggerByPlane(targetPosition, DropType.Plane);
                    }

                    // The bomb is consumed at the target after that hit.
                    PowerUpManager.Instance.bombConsumer.ConsumeBomb(targetPosition);
                }, false);
        }

        /// <summary>
        /// Two planes combined. It blasts the eight squares around comboPosition, then launches
        /// three planes, or five with the double-plane booster. Each plane flies to its own target,
        /// one after another.
        /// </summary>
        public void ConsumePlanePlane(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            // Ring of eight neighbours without the centre. Unlike GetPlaneTriggerPositions, the
            // combo square itself is not in the blast list.
            var positionsToRemove = GetPlanePlaneTriggerPositions(comboPosition);
            // The key joins both positions, and the unlock callback rebuilds the same expression,
            // so both must change together.
            BoardManager.Instance.LockSquares(positionsToRemove, primaryPosition + " " + comboPosition + "ConsumePlaneTarget");

            // Three targets are picked in turn, and each call sees the earlier picks in
            // selectedPlaneTargets and excludes them. Add is used rather than the indexer, so a
            // key already present throws ArgumentException.
            var targetPosition1 = GetTargetForPlane(comboPosition);
            selectedPlaneTargets.Add(targetPosition1, true);

            var targetPosition2 = GetTargetForPlane(comboPosition);
            selectedPlaneTargets.Add(targetPosition2, true);

            var targetPosition3 = GetTargetForPlane(comboPosition);
            selectedPlaneTargets.Add(targetPosition3, true);

            // Captured before the blast, so each landing can copy an origin carpet to its target.
            var hasCarpet = CarpetManager.Instance.HasCarpet(comboPosition);

            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlanePlane(comboPosition,
                parameters => { PowerUpManager.Instance.ShakeAllAway(comboPosition, parameters); },
                () => { BoardManager.Instance.AnimateSquareView(comboPosition); },
                () =>
                {
                    // Blast callback: the same per-square work as the single plane, plus the first
                    // ring of walls and a power-up trigger routed at the combo square itself.
                    foreach (var positionToRemove in positionsToRemove)
                    {
                        CarpetManager.Instance.TryCreateCarpet(comboPosition, positionToRemove);
                        PowerUpManager.Instance.TriggerByPlane(positionToRemove, DropType.Plane);
                    }

                    WallManager.Instance.TriggerBaseWallPositions(comboPosition);
                    WallManager.Instance.TriggerFirstRingWallPositions(comboPosition);
                    TriggerRouter.Trigger(comboPosition, TriggerSource.PowerUp, DropType.Plane);
                },
                () =>
                {
                    // Here the ring is unlocked in a later callback than the blast, together with
                    // the gravity check for the ring.
                    BoardManager.Instance.UnlockSquares(positionsToRemove, primaryPosition + " " + comboPosition + "ConsumePlaneTarget");

                    GravityManager.Instance.CheckSquareGravities(positionsToRemove);
                },
                (normalDelay, boosterDelay) =>
                {
                    // Launch callback. The helper supplies two delays: normalDelay spaces the
                    // three regular planes, and boosterDelay is used instead when the booster adds
                    // two more.
                    var targetPositions = new List<SquarePosition>();
                    targetPositions.Add(targetPosition1);
                    targetPositions.Add(targetPosition2);
                    targetPositions.Add(targetPosition3);
                    var delay = normalDelay;

                    // Booster targets are chosen at launch time rather than up front, and they
                    // also avoid the three already reserved.
                    if (BoosterManager.Instance.IsDoublePlaneActive())
                    {
                        var biggerTargetPosition1 = GetTargetForPlane(comboPosition);
                        selectedPlaneTargets.Add(biggerTargetPosition1, true);
                        var biggerTargetPosition2 = GetTargetForPlane(comboPosition);
                        selectedPlaneTargets.Add(biggerTargetPosition2, true);

                        targetPositions.Add(biggerTargetPosition1);
                        targetPositions.Add(biggerTargetPosition2);
                        delay = boosterDelay;
                    }

                    // Plane n starts after delay * n seconds. Example: with a delay of 0.2 and
                    // five targets, launches fall at 0, 0.2, 0.4, 0.6 and 0.8 seconds.
                    var seq = 0;
                    foreach (var targetPosition in targetPositions)
                    {
                        // foreach gives each iteration its own targetPosition variable, so every
                        // delayed callback flies to its own square.
                        DOTween.Sequence().AppendInterval(delay * seq).OnComplete(() =>
                        {
                            // The first flag is false and all earlier callbacks are empty. These
                            // planes do no blast of their own and only run the landing work.
                            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(comboPosition, targetPosition, false, false, false, parameters => { }, () => { }, () => { }, () => { }, () => { },
                                () =>
                                {
                                    PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlaneTargetDestroy(targetPosition);

                                    // These targets were never locked on the board, so landing
                                    // only removes the reservation.
                                    selectedPlaneTargets.Remove(targetPosition);

                                    if (hasCarpet)
                                    {
                                        CarpetManager.Instance.CreateCarpetAt(targetPosition);
                                    }

                                    // The hit is flagged true, as in SinglePlane's landing.
                                    PowerUpManager.Instance.TriggerByPlane(targetPosition, DropType.Plane, true);
                                }, true);
                        });
                        seq++;
                    }
                }, () => { GravityManager.Instance.CheckSquareGravity(comboPosition); });
        }

        /// <summary>
        /// Returns the centre and its four orthogonal neighbours that are on the board and not of
        /// type None, in the order centre, up, down, left, right. At a board edge or beside None
        /// squares the list shrinks, and it can be empty.
        /// </summary>
        private List<SquarePosition> GetPlaneTriggerPositions(SquarePosition self)
        {
            var positions = new List<SquarePosition>();
            positions.Add(self);
            positions.Add(self + SquarePosition.Up);
            positions.Add(self + SquarePosition.Down);
            positions.Add(self + SquarePosition.Left);
            positions.Add(self + SquarePosition.Right);

            var resultPositions = new List<SquarePosition>();

            foreach (var pos in positions)
            {
                if (BoardManager.Instance.ValidatePosition(pos) && BoardManager.Instance.GetSquare(pos).type != SquareType.None)
                {
                    resultPositions.Add(pos);
                }
            }

            return resultPositions;
        }

        /// <summary>
        /// Same filter over the eight surrounding squares, orthogonal ones first and then diagonal
        /// ones, without the centre, so at most eight entries are returned.
        /// </summary>
        private List<SquarePosition> GetPlanePlaneTriggerPositions(SquarePosition self)
        {
            var positions = new List<SquarePosition>();
            positions.Add(self + SquarePosition.Up);
            positions.Add(self + SquarePosition.Down);
            positions.Add(self + SquarePosition.Left);
            positions.Add(self + SquarePosition.Right);
            positions.Add(self + SquarePosition.TopLeft);
            positions.Add(self + SquarePosition.TopRight);
            positions.Add(self + SquarePosition.BottomLeft);
            positions.Add(self + SquarePosition.BottomRight);

            var resultPositions = new List<SquarePosition>();

            foreach (var pos in positions)
            {
                if (BoardManager.Instance.ValidatePosition(pos) && BoardManager.Instance.GetSquare(pos).type != SquareType.None)
                {
                    resultPositions.Add(pos);
                }
            }

            return resultPositions;
        }

        /// <summary>
        /// Scores every square that is not of type None, not locked, not self and not reserved,
        /// then returns one of the highest-scoring squares at random. When no square qualifies it
        /// returns SquarePosition.Self. Callers record the result in selectedPlaneTargets
        /// themselves.
        /// </summary>
        public SquarePosition GetTargetForPlane(SquarePosition self)
        {
            var targetScores = new Dictionary<SquarePosition, int>();

            // The board is enumerated through BoardManager.Instance itself.
            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.type != SquareType.None
                    && BoardManager.Instance.IsLocked(square.pos) == false
                    && square.pos.Equals(self) == false
                    && selectedPlaneTargets.ContainsKey(square.pos) == false)
                {
                    targetScores.Add(square.pos, GetTargetScoreForSquare(square));
                }
            }

            if (targetScores.Count > 0)
            {
                // Starting at 0 keeps zero-score squares eligible, since they tie at 0. Example:
                // scores 11, 11000 and 11000 leave the two 11000 squares as candidates, and one of
                // them is returned.
                var maxScore = 0;
                var maxScorePositions = new List<SquarePosition>();

                foreach (var targetScoreKeyPair in targetScores)
                {
                    if (targetScoreKeyPair.Value > maxScore)
                    {
                        maxScorePositions.Clear();
                        maxScorePositions.Add(targetScoreKeyPair.Key);
                        maxScore = targetScoreKeyPair.Value;
                    }
                    else if (targetScoreKeyPair.Value == maxScore)
                    {
                        maxScorePositions.Add(targetScoreKeyPair.Key);
                    }
                }

                // UnityEngine.Random.Range with int arguments excludes the upper bound, so the
                // index stays inside the list.
                return maxScorePositions[Random.Range(0, maxScorePositions.Count)];
            }

            // Fallback when nothing qualifies. Callers still reserve and lock this value.
            return SquarePosition.Self;
        }

        /// <summary>
        /// Adds up independent parts: obstacles, the drop, a cookie-path bonus, ice with a gnome, a
        /// cupcake block and carpet. Parts that advance a level target are multiplied by
        /// targetMultiplier, which lets them outweigh plain scores in GetTargetForPlane.
        /// </summary>
        public int GetTargetScoreForSquare(SquareModel square)
        {
            var totalTargetScore = 0;

            if (square.HasObstacle())
            {
                // Each obstacle on the square adds its table score, times 1000 when
                // ObstacleManager counts that type as a target. Example: Chain1 adds 401, or
                // 401000 as a target.
                foreach (var obstacle in square.container.obstacles)
                {
                    var targetScore = GetPlaneTargetScore(obstacle.type);
                    
                    if (ObstacleManager.Instance.IsTarget(obstacle.type))
                    {
                        targetScore *= targetMultiplier;
                    }

                    totalTargetScore += targetScore;
                }
            }

            if (square.HasDrop())
            {
                // Ordinary drops that are not cookies use their table score, boosted when the type
                // is a target that can still take commits.
                if (PowerUpManager.Instance.IsPowerUp(square.container.drop) == false)
                {
                    if (DropManager.Instance.IsCookie(square.container.drop.type) == false)
                    {
                        var targetScore = GetPlaneTargetScore(square.container.drop.type);
                        
                        if (TargetManager.Instance.IsTarget(square.container.drop.type) && TargetManager.Instance.CanAddWithCommits((TargetType) square.container.drop.type))
                        {
                            targetScore *= targetMultiplier;
                        }

                        totalTargetScore += targetScore;
                    }
                    else if (square.HasObstacle())
                    {
                        // A cookie drop counts only when the square also has an obstacle, and then
                        // always at full target weight: 10000 * 1000 = 10,000,000.
                        totalTargetScore += GetPlaneTargetScore(DropType.CookieAnimal1) * targetMultiplier;
                    }
                }
                else 
                {
                    // Power-up drops: only the first TargetType in this chain that is a target
                    // gets checked, and the drop earns 18 * 1000 = 18000 only if it matches.
                    // AnyPowerUp matches every power-up. Example: if Bomb is a target, a firework
                    // drop scores 0 here even when Firework is also a target.
                    if (TargetManager.Instance.IsTarget(TargetType.AnyPowerUp))
                    {
                        totalTargetScore += GetPlaneTargetScore(square.container.drop.type) * targetMultiplier;
                    }
                    else if (TargetManager.Instance.IsTarget(TargetType.Bomb))
                    {
                        if (square.container.drop.type == DropType.Bomb)
                        {
                            totalTargetScore += GetPlaneTargetScore(square.container.drop.type) * targetMultiplier;
                        }
                    }
                    else if (TargetManager.Instance.IsTarget(TargetType.Firework))
                    {
                        if (square.container.drop.type == DropType.FireworkHorizontal || square.container.drop.type == DropType.FireworkVertical)
                        {
                            totalTargetScore += GetPlaneTargetScore(square.container.drop.type) * targetMultiplier;
                        }
                    }
                    else if (TargetManager.Instance.IsTarget(TargetType.Rainbow))
                    {
                        if (square.container.drop.type == DropType.Rainbow)
                        {
                            totalTargetScore += GetPlaneTargetScore(square.container.drop.type) * targetMultiplier;
                        }
                    }
                    else if (TargetManager.Instance.IsTarget(TargetType.Plane))
                    {
                        if (square.container.drop.type == DropType.Plane)
                        {
                            totalTargetScore += GetPlaneTargetScore(square.container.drop.type) * targetMultiplier;
                        }
                    }
                }
            }

            // Cookie-path bonus for a square with a non-cookie drop or any obstacle. When some
            // cookie animal is still wanted and SearchCookie finds a cookie at or above the
            // square, it adds 7000 * 1000.
            if ((square.HasDrop() && DropManager.Instance.IsCookie(square.container.drop.type) == false) || square.HasObstacle())
            {
                if ((TargetManager.Instance.IsTarget(DropType.CookieAnimal1) && TargetManager.Instance.CanAddWithCommits(TargetType.CookieAnimal1)
                     || TargetManager.Instance.IsTarget(DropType.CookieAnimal2) && TargetManager.Instance.CanAddWithCommits(TargetType.CookieAnimal2)
                     || TargetManager.Instance.IsTarget(DropType.CookieAnimal3) && TargetManager.Instance.CanAddWithCommits(TargetType.CookieAnimal3))
                    && SearchCookie(square.pos))
                {
                    totalTargetScore += 7000 * targetMultiplier;
                }
            }

            // Ice from GnomeManager scores its table value. That value is halved by integer
            // division when the square holds a power-up (301 becomes 150), boosted if the ice type
            // is a target, and raised by 4000 * 1000 when a gnome sits there.
            if (GnomeManager.Instance.GetIceObstacle(square.pos) != null)
            {
                var iceObstacle = GnomeManager.Instance.GetIceObstacle(square.pos);
                var obstacleScore = 0;
                obstacleScore += GetPlaneTargetScore(iceObstacle.type);

                if (square.HasDrop() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
                {
                    obstacleScore = obstacleScore / 2;
                }

                if (ObstacleManager.Instance.IsTarget(iceObstacle.type))
                {
                    obstacleScore *= targetMultiplier;
                }

                if (GnomeManager.Instance.ContainsGnome(square.pos))
                {
                    obstacleScore += 4000 * targetMultiplier;
                }

                totalTargetScore += obstacleScore;
            }

            // Only CupcakeBlock blocks are scored, adding 8000 * 1000 while their mapped target
            // type can still take commits.
            var block = BlockManager.Instance.GetBlock(square.pos);
            if (block != null && block.type == BlockType.CupcakeBlock)
            {
                var targetType = BlockManager.Instance.GetTargetTypeForBlock(block.type);
                if (TargetManager.Instance.IsTarget(targetType) && TargetManager.Instance.CanAddWithCommits(targetType))
                {
                    totalTargetScore += 8000 * targetMultiplier;
                }
            }

            // Carpet goal: a square without carpet gains 2500 * 1000 if it has no obstacle. A
            // square with an obstacle gains it only if its prior obstacle allows carpet spread or
            // maps to a target type.
            if (TargetManager.Instance.IsTarget(TargetType.Carpet))
            {
                if (CarpetManager.Instance.HasCarpet(square.pos) == false)
                {
                    if (square.HasObstacle() == true)
                    {
                        var obstacle = square.container.GetPriorObstacle();
                        var type = obstacle.type;

                        if (obstacle.allowCarpetSpread || TargetManager.Instance.IsTarget(ObstacleManager.Instance.GetTargetTypeForObstacle(type)))
                        {
                            totalTargetScore += 2500 * targetMultiplier;
                        }
                    }
                    else
                    {
                        totalTargetScore += 2500 * targetMultiplier;
                    }
                }
            }

            return totalTargetScore;
        }

        /// <summary>
        /// Walks upward from position, including position itself and following portals, and reports
        /// whether a cookie drop lies on that path. The walk stops at a cookie, an off-board
        /// position, a square of type None or a spawn point.
        /// </summary>
        private bool SearchCookie(SquarePosition position)
        {
            var found = false;
            var done = false;

            var nextPosition = position;

            while (done == false && found == false)
            {
                if (BoardManager.Instance.ValidatePosition(nextPosition))
                {
                    var square = BoardManager.Instance.GetSquare(nextPosition);

                    if (square.type != SquareType.None)
                    {
                        if (square.HasDrop())
                        {
                            if (DropManager.Instance.IsCookie(square.container.drop.type))
                            {
                                found = true;
                                done = true;
                            }
                        }
                    }
                    else
                    {
                        done = true;
                    }

                    // Movement is decided after the checks above, so a spawn point is still
                    // inspected for a cookie before the walk ends there.
                    if (square.isSpawnPoint)
                    {
                        done = true;
                    }
                    else if (SpawnManager.Instance.IsPortalOutPoint(nextPosition))
                    {
                        // At a portal exit the walk jumps to its entry instead of moving up.
                        nextPosition = SpawnManager.Instance.GetPortalInPointOf(nextPosition);
                    }
                    else
                    {
                        nextPosition += SquarePosition.Up;
                    }
                }
                else
                {
                    done = true;
                }
            }

            return found;
        }

        /// <summary>
        /// Fixed base scores per obstacle type, with unlisted types returning 0. In each numbered
        /// family a lower-numbered variant never scores below a higher-numbered one, e.g. Box1 114
        /// versus Box5 110, so GetTargetForPlane prefers it over an otherwise equal square.
        /// </summary>
        public int GetPlaneTargetScore(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Box1:
                    return 114;

                case ObstacleType.Box2:
                    return 113;

                case ObstacleType.Box3:
                    return 112;

                case ObstacleType.Box4:
                    return 111;

                case ObstacleType.Box5:
                    return 110;

                case ObstacleType.BlackBox1:
                    return 154;

                case ObstacleType.BlackBox2:
                    return 153;

                case ObstacleType.BlackBox3:
                    return 152;

                case ObstacleType.BlackBox4:
                    return 151;

                case ObstacleType.BlackBox5:
                    return 110;

                case ObstacleType.Biscuit1:
                    return 31;

                case ObstacleType.Biscuit2:
                    return 30;

                case ObstacleType.Biscuit3:
                    return 29;

                case ObstacleType.Chain1:
                    return 401;

                case ObstacleType.Chain2:
                    return 400;

                case ObstacleType.Barrel1:
                    return 0;

                case ObstacleType.Barrel2:
                    return 0;

                case ObstacleType.Barrel3:
                    return 0;

                case ObstacleType.Stone1:
                    return 6002;

                case ObstacleType.Stone2:
                    return 6001;

                case ObstacleType.Stone3:
                    return 6000;

                case ObstacleType.Candle1:
                    return 501;

                case ObstacleType.Candle2:
                    return 500;

                case ObstacleType.Coconut1:
                    return 202;

                case ObstacleType.Coconut2:
                    return 201;

                case ObstacleType.Coconut3:
                    return 200;

                case ObstacleType.IceCube1:
                    return 301;

                case ObstacleType.IceCube2:
                    return 300;

                case ObstacleType.BreadsterDouble1:
                case ObstacleType.BreadsterDouble2:
                case ObstacleType.BreadsterSingle:
                    // Breadster variants score 3000 only while the Breadster target can still take
                    // commits. Otherwise the break falls through to return 0.
                    if (TargetManager.Instance.CanAddWithCommits(TargetType.Breadster))
                    {
                        return 3000;
                    }

                    break;

                case ObstacleType.Honey1:
                    return 105;

                case ObstacleType.Honey2:
                    return 104;

                case ObstacleType.Honey3:
                    return 103;

                case ObstacleType.Honey4:
                    return 102;

                case ObstacleType.Honey5:
                    return 101;

                case ObstacleType.Honey6:
                    return 100;

                case ObstacleType.IceCream1:
                    return 2000;

                case ObstacleType.Jam1:
                    return 1000;


                case ObstacleType.Garland1:
                    return 603;
                
                case ObstacleType.Garland2:
                    return 602;
                
                case ObstacleType.Garland3:
                    return 601;
                
                case ObstacleType.Garland4:
                    return 600;
            }

            return 0;
        }

        /// <summary>
        /// Base scores for drops: plain colours 11, power-ups 18, cookie animals 10000, Almond
        /// 5000, anything else 0.
        /// </summary>
        public int GetPlaneTargetScore(DropType dropType)
        {
            switch (dropType)
            {
                case DropType.Color1:
                case DropType.Color2:
                case DropType.Color3:
                case DropType.Color4:
                case DropType.Color5:
                case DropType.Color6:
                    return 11;

                case DropType.Bomb:
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                case DropType.Rainbow:
                case DropType.Plane:
                    return 18;

                case DropType.CookieAnimal1:
                case DropType.CookieAnimal2:
                case DropType.CookieAnimal3:
                    return 10000;

                case DropType.Almond:
                    return 5000;
            }

            return 0;
        }

        /// <summary>
        /// Drops every reservation, so all squares become eligible targets again.
        /// </summary>
        public void Clear()
        {
            selectedPlaneTargets.Clear();
        }
    }
}
