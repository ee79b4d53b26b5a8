/*
 * Resolves the rainbow power-up and its combinations on a match-3 board: it picks target squares,
 * locks them, plays trail animations through powerUpAnimationHelper, then destroys the targeted
 * drops or turns them into new power-ups and fires board triggers. Each consume method follows the
 * same order: choose positions, lock those squares with a key built from the origin position and
 * method name, lock user actions (some also stop spawners and gravity and register an animation
 * tracker key), start the animation, and count finished trail callbacks in a captured list or
 * counter. When the last trail lands, DOTween intervals delay the cleanup that unlocks squares
 * with the same key, restores input and re-checks gravity. GetRainbowTriggerPositions supplies the
 * targets by grouping unlocked, non-power-up drops by type and returning the selected type's group
 * or the largest one. The class keeps no state of its own; everything shared lives in manager
 * singletons and in locals captured by the callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

using DG.Tweening;

namespace Match3
{
    /// <summary>
    /// Stateless consumer for rainbow effects; all coordination goes through the manager singletons
    /// and the lambdas each method creates.
    /// </summary>
    public class RainbowConsumer : IPowerUpConsumer
    {
        /// <summary>
        /// Nothing to initialise, because the class has no fields.
        /// </summary>
        public RainbowConsumer()
        {

        }

        /// <summary>
        /// Clears every drop of selectedType, or of the most common type when none of that type can
        /// be selected. The rainbow intro animation plays first, then a trail runs from position to
        /// each target; once every trail has landed, a one-second wait precedes destruction.
        /// </summary>
        public void ConsumeRainbow(SquarePosition position, DropType selectedType)
        {
            // Positions are chosen before LockSquares runs, because GetRainbowTriggerPositions
            // skips squares that are already locked.
            List<SquarePosition> positionsToRemove = GetRainbowTriggerPositions(selectedType);
            SquarePosition pos = position;
            // The key "{pos}ConsumeRainbow" must match exactly the key passed to UnlockSquare
            // later, or those squares stay locked.
            BoardManager.Instance.LockSquares(positionsToRemove, $"{pos}ConsumeRainbow");

            // The returned key is kept so that both the empty branch and the delayed cleanup can
            // unregister this animation.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation($"{position} Rainbow ");

            // Input, spawners and gravity are all switched off while trails are in flight, so
            // nothing refills the targeted squares; every path that finishes re-enables all three.
            StateManager.Instance.LockUserActions();
            SpawnManager.Instance.DisableAllSpawners();
            GravityManager.Instance.DisableGravity();
            
            // AnimateRainbow takes two callbacks: the first carries out the whole consumption, the
            // second only re-checks gravity at the origin.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbow(position, () =>
            {
                // An empty target list skips the trails and restores the board at once in the else
                // branch.
                if (positionsToRemove.Count > 0)
                {
                    // Shared by every trail callback below; its count shows when the last trail
                    // has landed. With 5 targets, the fifth callback sees Count 5 and schedules
                    // the cleanup.
                    List<SquareModel> finishedTrails = new List<SquareModel>();
                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrail(position, positionToRemove, () =>
                        {
                            // A carpet may be laid along the path from the origin to this target
                            // as each trail lands.
                            CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                            // The square model is looked up when the trail lands, not when it was
                            // scheduled, so it reflects the board at that moment.
                            SquareModel squareModelToDestroy = BoardManager.Instance.GetSquare(positionToRemove);
                            ContainerController cc = ContainerManager.Instance.GetContainerController(squareModelToDestroy);
                            // The container or its drop controller can be missing by the time the
                            // trail lands, so the idle animation is only played when both exist.
                            if(cc != null && cc.dropController != null)
                            {
                                cc.dropController.AnimateRainbowDestroyIdle();
                            }
                            
                            finishedTrails.Add(squareModelToDestroy);
                            // Only the callback that brings the count up to the number of targets
                            // starts the cleanup, so it is scheduled once.
                            if(finishedTrails.Count >= positionsToRemove.Count)
                            {
                                // wait for idle
                                DOTween.Sequence().AppendInterval(1).OnComplete(() =>
                                {
                                    // The player-control side is told the rainbow animation is
                                    // over before any drop is destroyed.
                                    PlayerControlManager.Instance.OnRainbowAnimationEnd();
                                    foreach(SquareModel modelToDestroy in finishedTrails)
                                    {
                                        // Every landed square is unlocked with the same key used
                                        // when locking, whether or not it still holds a drop.
                                        BoardManager.Instance.UnlockSquare(modelToDestroy.pos, $"{pos}ConsumeRainbow");

                                        // Squares that lost their drop during the wait are only
                                        // unlocked and get no triggers.
                                        if(modelToDestroy.HasDrop())
                                        {
                                            if (!modelToDestroy.HasObstacle() )
                                            {
                                                // The drop type is read before destruction because
                                                // both the target tween and the neighbour trigger
                                                // need it after the drop is gone.
                                                DropType dropType = modelToDestroy.container.drop.type;

                                                // The first callback creates a tween toward the
                                                // target display for this drop type, with 0 and 0 as
                                                // its last two arguments; the second callback does
                                                // nothing.
                                                DropManager.Instance.DestroyDropByRainbow(modelToDestroy.pos, () => {

                                                    TargetManager.Instance.CreateDropTween(modelToDestroy.pos, dropType, 0, 0);
                                                }, () => { });
                                                // The square itself is triggered as a power-up hit
                                                // of type Rainbow, while its neighbours get a
                                                // Neighbor trigger carrying the destroyed drop's
                                                // type.
                                                TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp, DropType.Rainbow);
                                                TriggerRouter.TriggerAround(modelToDestroy.pos, TriggerSource.Neighbor, dropType);
                                            }
                                            else if(ObstacleManager.Instance.GetPriorObstacle(modelToDestroy.pos) != null)
                                            {
                                                TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp, DropType.Rainbow);
                                                // Undoes the rainbow idle animation started when the
                                                // trail landed, because this drop survives.
                                                ContainerManager.Instance.GetContainerController(modelToDestroy.pos).dropController.ResetAnimation();
                                            }
                                        }
                                        
                                    }

                                    // The origin square is triggered last, and its neighbours
                                    // receive a DropDestroy trigger of type Rainbow.
                                    TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Rainbow);
                                    TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, DropType.Rainbow);
                                    // A further half second passes before input, gravity and
                                    // spawners come back and the tracker key is released.
                                    DOTween.Sequence().AppendInterval(.5f).OnComplete(() =>
                                    {                                    
                                        StateManager.Instance.UnlockUserActions();
                                        GravityManager.Instance.EnableGravity();
                                        SpawnManager.Instance.EnableAllSpawners();
                                        
                                        AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                                    });
                                });
                                
                            }
                            
                            
                        });
                    }
                }
                else
                {
                    // With nothing to clear no squares were locked, so only input, gravity and
                    // spawners need restoring before the origin is triggered.
                    StateManager.Instance.UnlockUserActions();
                    GravityManager.Instance.EnableGravity();
                    SpawnManager.Instance.EnableAllSpawners();
                    
                    TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Rainbow);
                    TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, DropType.Rainbow);
                    // Gravity is re-checked at the origin, because the rainbow there has just been
                    // consumed.
                    GravityManager.Instance.CheckSquareGravity(pos);
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                }
                
            },() =>
            {
                GravityManager.Instance.CheckSquareGravity(pos);
            });

            
        }

        /// <summary>
        /// Double-rainbow combo: hits nearly every square on the board. Hits ripple outward from
        /// secondaryPosition, while the shake-away visuals ripple from comboPosition.
        /// </summary>
        public void ConsumeRainbowRainbow(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            SquarePosition pos = comboPosition;
            // Unlike the other methods, these positions are never locked and are not filtered by
            // lock state.
            List<SquarePosition> positionsToRemove = GetRainbowComboTriggerPositions();
            
            StateManager.Instance.LockUserActions();
            SpawnManager.Instance.DisableAllSpawners();
            GravityManager.Instance.DisableGravity();
            
            // Registered after input, spawners and gravity are disabled, and released only by the
            // final cleanup.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation($"{primaryPosition} RainbowRainbow ");

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowRainbow(primaryPosition, secondaryPosition, () =>
            {
                // Captured counter that every delayed hit increments; the hit that brings it up to
                // the number of positions schedules the cleanup.
                int completeCount = 0;
                foreach (SquarePosition positionToRemove in positionsToRemove)
                {
                    // The delay grows with distance from secondaryPosition at 0.05 s per unit: a
                    // square 3 columns and 4 rows away has Magnitude 5 and is hit after 0.25 s.
                    float delay = Magnitude(positionToRemove.col - secondaryPosition.col, positionToRemove.row - secondaryPosition.row) * .05f;
                    DOTween.Sequence().AppendInterval(delay).OnComplete(() =>
                    {
                        CarpetManager.Instance.TryCreateCarpet(primaryPosition, positionToRemove);
                        // Each square is handed to the power-up manager as a Rainbow hit, with the
                        // label "ConsumeRainbowRainbow" passed along.
                        PowerUpManager.Instance.TriggerByPowerUp(positionToRemove, DropType.Rainbow, "ConsumeRainbowRainbow");

                        completeCount++;
                        if (completeCount == positionsToRemove.Count)
                        {
                            // Half a second after the last hit, input, gravity and spawners are
                            // restored and the tracker key is released.
                            DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
                            {                            
                                StateManager.Instance.UnlockUserActions();
                                GravityManager.Instance.EnableGravity();
                                SpawnManager.Instance.EnableAllSpawners();
                                
                                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                            });
                        }
                    });
                }

                // Both source squares are triggered right away, while the delayed hits are still
                // pending.
                TriggerRouter.Trigger(primaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
                TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
                
                // Plays the square-view animation on both source squares.
                BoardManager.Instance.AnimateSquareView(primaryPosition);
                BoardManager.Instance.AnimateSquareView(secondaryPosition);

                // All walls on the board are triggered once, and not per square.
                WallManager.Instance.TriggerAllWalls();

            },() =>
            {
            });
            
            // Runs as soon as the animation has been started, independently of its callbacks.
            // Every Base square except comboPosition is shaken away, with a delay of a tenth of
            // its distance from comboPosition: 6 columns and 8 rows away gives distance 10, so it
            // shakes after 1 s.
            foreach(SquareModel squareModel in BoardManager.Instance)
            {
                if(squareModel.type == SquareType.Base)
                {
                    // The combo square itself does not shake.
                    if (squareModel.pos.Equals(pos)) continue;
                    float delay = Magnitude(squareModel.pos.col - pos.col, squareModel.pos.row - pos.row) / 10;
                    DOTween.Sequence().AppendInterval(delay).OnComplete(() =>
                    {
                        // Emptiness is checked when the delay ends, so squares already cleared by
                        // then are not animated.
                        if (!squareModel.IsEmpty())
                            ContainerManager.Instance.GetContainerController(squareModel).AnimateShakeAway(pos, squareModel.pos, new ContainerShakeAwayParameters());
                    });
                }
                
            }
        }

        /// <summary>
        /// Rainbow plus bomb: the most common non-target drop type is turned into bombs, which are
        /// then set off one by one, 0.1 s apart, in sorted order.
        /// </summary>
        public void ConsumeRainbowBomb(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            SquarePosition position = comboPosition;
            // With DropType.None as the selection and discardTargets set, the pick falls to the
            // largest group whose type is not both spawn-limited and a target, unless a drop of
            // type None was collected.
            List<SquarePosition> potentialPositionsToRemove = GetRainbowTriggerPositions(DropType.None, true);
            List<SquarePosition> positionsToRemove = new List<SquarePosition>();
            // Squares under an obstacle are dropped here, because the selector admits obstacles
            // that allow rainbow selection.
            foreach(SquarePosition posToRemove in potentialPositionsToRemove)
            {
                if (!BoardManager.Instance.GetSquare(posToRemove).HasObstacle())
                {
                    positionsToRemove.Add(posToRemove);
                }
            }
            SquarePosition self = comboPosition;
            // Same key format as the later UnlockSquare calls, "{self}ConsumeRainbowBomb".
            BoardManager.Instance.LockSquares(positionsToRemove, $"{self}ConsumeRainbowBomb");
            
            // Only user input is locked here; spawners and gravity stay enabled and no tracker key
            // is registered.
            StateManager.Instance.LockUserActions();

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbow(comboPosition, () =>
            {
                if (positionsToRemove.Count > 0)
                {
                    List<SquarePosition> createdPowerups = new List<SquarePosition>();
                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        // A target that has become a power-up since selection is not converted: it
                        // is used at once if gravity reports it stable, and skipped either way.
                        if(PowerUpManager.Instance.IsPowerUp(positionToRemove))
                        {
                            if (GravityManager.Instance.IsStable(positionToRemove))
                            {
                                PowerUpManager.Instance.UsePowerUp(positionToRemove);
                            }
                            continue;
                        }

                        // The combo square never receives a trail.
                        if (positionToRemove == self) continue;

                        SquareModel squareModelToRemove = BoardManager.Instance.GetSquare(positionToRemove);
                        // Squares that lost their drop or gained an obstacle after selection are
                        // skipped without a trail.
                        if (!squareModelToRemove.HasDrop() || squareModelToRemove.HasObstacle()) continue;
                        
                        PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrail(position,
                            positionToRemove, () =>
                            {
                                CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);

                                // The square's existing container is removed and destroyed before
                                // a bomb drop is created there.
                                if (ContainerManager.Instance.HasContainerAt(positionToRemove))
                                {
                                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(squareModelToRemove));
                                }
                                DropManager.Instance.CreateDrop(positionToRemove, DropType.Bomb, true);
                                // The controller is fetched after CreateDrop, so the idle
                                // animation plays on the new bomb.
                                ContainerManager.Instance.GetContainerController(squareModelToRemove).dropController.AnimateRainbowDestroyIdle();
                                
                                createdPowerups.Add(positionToRemove);
                                // When the number of converted squares reaches the number of
                                // targets, the staged detonation is scheduled after a one-second
                                // wait.
                                if (createdPowerups.Count == positionsToRemove.Count)
                                {
                                    // wait for animation idle
                                    DOTween.Sequence().AppendInterval(1).OnComplete(() =>
                                    {
                                        // Sorts the shared list in place so detonations run row by
                                        // row from the highest row number down.
                                        SortSquarePositions(positionsToRemove);
                                
                                        // i advances for every position, power-up or not, so the
                                        // delay follows the sorted index: the fourth entry waits
                                        // 0.3 s.
                                        int i = 0;
                                        foreach (SquarePosition pos in positionsToRemove)
                                        {
                                            if (PowerUpManager.Instance.IsPowerUp(pos))
                                            {
                                                DOTween.Sequence().AppendInterval(i * 0.1f).OnComplete(() =>
                                                {
                                                    BoardManager.Instance.UnlockSquare(pos, $"{self}ConsumeRainbowBomb");
                                                    // Checked again after the delay because an earlier
                                                    // explosion may already have consumed this power-up;
                                                    // in that case only gravity is re-checked.
                                                    if (PowerUpManager.Instance.IsPowerUp(pos))
                                                    {
                                                        PowerUpManager.Instance.UsePowerUp(pos, true);
                                                    }
                                                    else
                                                    {
                                                        GravityManager.Instance.CheckSquareGravity(pos);
                                                    }
                                                });
                                            }
                                            else
                                            {
                                                // Positions that did not become power-ups are
                                                // unlocked and gravity-checked immediately.
                                                BoardManager.Instance.UnlockSquare(pos, $"{self}ConsumeRainbowBomb");
                                                GravityManager.Instance.CheckSquareGravity(pos);
                                            }
                                            i++;
                                        }

                                        // One second after the detonations are scheduled, input
                                        // returns and gravity is re-checked at both source
                                        // squares.
                                        DOTween.Sequence().AppendInterval(1f).OnComplete(() =>
                                        {
                                            StateManager.Instance.UnlockUserActions();
                                            GravityManager.Instance.CheckSquareGravity(primaryPosition);
                                            GravityManager.Instance.CheckSquareGravity(secondaryPosition);
                                        });
                                    });

                                }
                            });
                        
                    }
                }
                else
                {
                    // Nothing was converted or locked, so input is released and gravity is checked
                    // at both sources straight away.
                    StateManager.Instance.UnlockUserActions();
                    GravityManager.Instance.CheckSquareGravity(primaryPosition);
                    GravityManager.Instance.CheckSquareGravity(secondaryPosition);
                }
                // Both source squares are triggered as soon as the animation callback runs, before
                // any trail lands.
                TriggerRouter.Trigger(primaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
                TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
            },() =>
            {
            });
        }

        /// <summary>
        /// Same flow as ConsumeRainbowBomb, but each target becomes a horizontal or vertical
        /// firework.
        /// </summary>
        public void ConsumeRainbowFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            SquarePosition position = comboPosition;
            // Target choice matches the bomb combo: the largest group of drops that are not
            // spawn-limited targets, with obstacle squares removed below.
            List<SquarePosition> potentialPositionsToRemove = GetRainbowTriggerPositions(DropType.None, true);
            List<SquarePosition> positionsToRemove = new List<SquarePosition>();
            foreach(SquarePosition posToRemove in potentialPositionsToRemove)
            {
                if (!BoardManager.Instance.GetSquare(posToRemove).HasObstacle())
                {
                    positionsToRemove.Add(posToRemove);
                }
            }
            SquarePosition self = comboPosition;
            // Key "{self}ConsumeRainbowFirework"; the later unlocks build the same text by string
            // concatenation.
            BoardManager.Instance.LockSquares(positionsToRemove, $"{self}ConsumeRainbowFirework");
            // Only user input is locked; spawners and gravity keep running during this combo.
            StateManager.Instance.LockUserActions();

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbow(comboPosition, () =>
            {
                if (positionsToRemove.Count > 0)
                {
                    List<SquarePosition> createdPowerups = new List<SquarePosition>();
                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        // A target that became a power-up is used immediately if stable and never
                        // gets a trail.
                        if(PowerUpManager.Instance.IsPowerUp(positionToRemove))
                        {
                            if (GravityManager.Instance.IsStable(positionToRemove))
                            {
                                PowerUpManager.Instance.UsePowerUp(positionToRemove);
                            }
                            continue;
                        }

                        // The combo square is excluded from conversion.
                        if (positionToRemove == self) continue;

                        SquareModel squareModelToRemove = BoardManager.Instance.GetSquare(positionToRemove);
                        // Empty or obstacle-covered squares are skipped at this point.
                        if (!squareModelToRemove.HasDrop() || squareModelToRemove.HasObstacle()) continue;
                        
                        PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrail(position,
                            positionToRemove, () =>
                            {
                                CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);

                                // The old container is removed and destroyed before the firework
                                // drop is created.
                                if (ContainerManager.Instance.HasContainerAt(positionToRemove))
                                {
                                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(squareModelToRemove));
                                }
                                // UnityEngine's integer Random.Range excludes its upper bound, so
                                // this returns 0 or 1, giving each orientation an even chance.
                                if (Random.Range(0,2) == 0)
                                {
                                    DropManager.Instance.CreateDrop(positionToRemove, DropType.FireworkHorizontal, true);
                                }
                                else
                                {
                                    DropManager.Instance.CreateDrop(positionToRemove, DropType.FireworkVertical, true);
                                }
                                ContainerManager.Instance.GetContainerController(squareModelToRemove).dropController.AnimateRainbowDestroyIdle();
                                
                                createdPowerups.Add(positionToRemove);
                                // When the number of converted squares reaches the number of
                                // targets, the staged firing is scheduled.
                                if (createdPowerups.Count == positionsToRemove.Count)
                                {
                                    // wait for animation idle
                                    DOTween.Sequence().AppendInterval(1).OnComplete(() =>
                                    {
                                        // Orders targets by descending row, then ascending column,
                                        // before staggering.
                                        SortSquarePositions(positionsToRemove);
                                
                                        int i = 0;
                                        foreach (SquarePosition pos in positionsToRemove)
                                        {
                                            if (PowerUpManager.Instance.IsPowerUp(pos))
                                            {
                                                // The delay is the index in the sorted list times
                                                // 0.1 s, counting non-power-up entries too.
                                                DOTween.Sequence().AppendInterval(i * 0.1f).OnComplete(() =>
                                                {
                                                    BoardManager.Instance.UnlockSquare(pos, self + "ConsumeRainbowFirework");
                                                    // A firework already set off by an earlier blast is
                                                    // no longer a power-up, so only gravity is
                                                    // re-checked.
                                                    if (PowerUpManager.Instance.IsPowerUp(pos))
                                                    {
                                                        PowerUpManager.Instance.UsePowerUp(pos, true);
                                                    }
                                                    else
                                                    {
                                                        GravityManager.Instance.CheckSquareGravity(pos);
                                                    }
                                                    
                                                });
                                            }
                                            else
                                            {
                                                // Non-power-up targets are released at once, without
                                                // a delay.
                                                BoardManager.Instance.UnlockSquare(pos, self + "ConsumeRainbowFirework");
                                                GravityManager.Instance.CheckSquareGravity(pos);
                                            }
                                            i++;
                                        }
                                        // One second later, input is restored and both source
                                        // squares are re-checked for gravity.
                                        DOTween.Sequence().AppendInterval(1f).OnComplete(() =>
                                        {
                                            StateManager.Instance.UnlockUserActions();
                                            GravityManager.Instance.CheckSquareGravity(primaryPosition);
                                            GravityManager.Instance.CheckSquareGravity(secondaryPosition);
                                        });
                                    });

                                }
                            });
                        
                    }
                }
                else
                {
                    // With no targets, input returns and gravity is checked immediately.
                    StateManager.Instance.UnlockUserActions();
                    GravityManager.Instance.CheckSquareGravity(primaryPosition);
                    GravityManager.Instance.CheckSquareGravity(secondaryPosition);
                }
                // Source squares are triggered before the trails finish.
                TriggerRouter.Trigger(primaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
                TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
            },() =>
            {
                
            });
        }
        
        /// <summary>
        /// Same flow as the bomb and firework combos, with every target turned into a Plane drop.
        /// </summary>
        public void ConsumeRainbowPlane(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            SquarePosition position = comboPosition;
            // Chooses the largest group of drops whose type is not a spawn-limited target; squares
            // under an obstacle are removed next.
            List<SquarePosition> potentialPositionsToRemove = GetRainbowTriggerPositions(DropType.None, true);
            List<SquarePosition> positionsToRemove = new List<SquarePosition>();
            foreach(SquarePosition posToRemove in potentialPositionsToRemove)
            {
                if (!BoardManager.Instance.GetSquare(posToRemove).HasObstacle())
                {
                    positionsToRemove.Add(posToRemove);
                }
            }
            SquarePosition self = comboPosition;
            // Key "{self}ConsumeRainbowPlane", matched by the concatenated unlock keys below.
            BoardManager.Instance.LockSquares(positionsToRemove, $"{self}ConsumeRainbowPlane");
            
            // Only input is locked; gravity and spawners are left running.
            StateManager.Instance.LockUserActions();

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbow(comboPosition, () =>
            {
                if (positionsToRemove.Count > 0)
                {
                    List<SquarePosition> createdPowerups = new List<SquarePosition>();
                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        // A target that has become a power-up fires immediately if stable and is
                        // not converted.
                        if(PowerUpManager.Instance.IsPowerUp(positionToRemove))
                        {
                            if (GravityManager.Instance.IsStable(positionToRemove))
                            {
                                PowerUpManager.Instance.UsePowerUp(positionToRemove);
                            }
                            continue;
                        }

                        // The combo square itself is not turned into a plane.
                        if (positionToRemove == self) continue;

                        SquareModel squareModelToRemove = BoardManager.Instance.GetSquare(positionToRemove);
                        // Squares without a drop or with an obstacle are skipped at trail time.
                        if (!squareModelToRemove.HasDrop() || squareModelToRemove.HasObstacle()) continue;
                        
                        
                        PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrail(position,
                            positionToRemove, () =>
                            {
                                CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);

                                // The previous container is removed and destroyed before the Plane
                                // drop is created.
                                if (ContainerManager.Instance.HasContainerAt(positionToRemove))
                                {
                                    ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(squareModelToRemove));
                                }
                                DropManager.Instance.CreateDrop(positionToRemove, DropType.Plane, true);
                                ContainerManager.Instance.GetContainerController(squareModelToRemove).dropController.AnimateRainbowDestroyIdle();
                                
                                createdPowerups.Add(positionToRemove);
                                // When the number of converted squares reaches the number of
                                // targets, the staged launches are scheduled.
                                if (createdPowerups.Count == positionsToRemove.Count)
                                {
                                    // wait for animation idle
                                    DOTween.Sequence().AppendInterval(1).OnComplete(() =>
                                    {
                                        // Sorting gives a fixed launch order: highest row first,
                                        // left to right within a row.
                                        SortSquarePositions(positionsToRemove);
                                
                                        int i = 0;
                                        foreach (SquarePosition pos in positionsToRemove)
                                        {
                                            if (PowerUpManager.Instance.IsPowerUp(pos))
                                            {
                                                // Each plane launches 0.1 s after the previous
                                                // sorted entry.
                                                DOTween.Sequence().AppendInterval(i * 0.1f).OnComplete(() =>
                                                {
                                                    BoardManager.Instance.UnlockSquare(pos, self + "ConsumeRainbowPlane");
                                                    // Rechecked because another effect may have consumed
                                                    // the plane during the delay.
                                                    if (PowerUpManager.Instance.IsPowerUp(pos))
                                                    {
                                                        PowerUpManager.Instance.UsePowerUp(pos, true);
                                                    }
                                                    else
                                                    {
                                                        GravityManager.Instance.CheckSquareGravity(pos);
                                                    }
                                                });
                                            }
                                            else
                                            {
                                                // Non-power-up targets are unlocked immediately and
                                                // gravity-checked.
                                                BoardManager.Instance.UnlockSquare(pos, self + "ConsumeRainbowPlane");
                                                GravityManager.Instance.CheckSquareGravity(pos);
                                            }
                                            i++;
                                        }

                                        // Input is restored one second after the launches are
                                        // scheduled, and gravity is checked at both sources.
                                        DOTween.Sequence().AppendInterval(1f).OnComplete(() =>
                                        {
                                            StateManager.Instance.UnlockUserActions();
                                            GravityManager.Instance.CheckSquareGravity(primaryPosition);
                                            GravityManager.Instance.CheckSquareGravity(secondaryPosition);
                                        });
                                        
                                    });

                                }
                            });
                        
                    }
                }
                else
                {
                    // No targets, so input is released immediately.
                    StateManager.Instance.UnlockUserActions();
                    
                    GravityManager.Instance.CheckSquareGravity(primaryPosition);
                    GravityManager.Instance.CheckSquareGravity(secondaryPosition);
                }
                // Both source squares receive a Rainbow power-up trigger right away.
                TriggerRouter.Trigger(primaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
                TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp, DropType.Rainbow);
            },() =>
            {
                
            });
        }
        
        /// <summary>
        /// Rainbow hit by the hammer: like ConsumeRainbow, but the intro animation is skipped, fast
        /// trails start at once, and only the origin is triggered afterwards, without a neighbour
        /// trigger or the player-control notice.
        /// </summary>
        public void ConsumeRainbowHammer(SquarePosition position, DropType selectedType)
        {
            // Targets are chosen before locking, because locked squares are excluded from
            // selection.
            List<SquarePosition> positionsToRemove = GetRainbowTriggerPositions(selectedType);
            SquarePosition pos = position;
            // Lock key "{pos}ConsumeRainbowHammer", matched by the later unlock.
            BoardManager.Instance.LockSquares(positionsToRemove, $"{pos}ConsumeRainbowHammer");

            // The tracker key is released in both the empty branch and the delayed cleanup.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation($"{position} RainbowHammer ");

            // Input, spawners and gravity all stay off until the cleanup, so cleared squares are
            // not refilled mid-animation.
            StateManager.Instance.LockUserActions();
            SpawnManager.Instance.DisableAllSpawners();
            GravityManager.Instance.DisableGravity();
            
            if (positionsToRemove.Count > 0)
            {
                // Collects landed squares; its count decides when the cleanup is scheduled.
                List<SquareModel> finishedTrails = new List<SquareModel>();
                foreach (SquarePosition positionToRemove in positionsToRemove)
                {
                    // Fast trail variant; the callback runs the per-target work when the trail
                    // lands.
                    PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrailFast(position, positionToRemove, () =>
                    {
                        CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                        SquareModel squareModelToDestroy = BoardManager.Instance.GetSquare(positionToRemove);
                        ContainerController cc = ContainerManager.Instance.GetContainerController(squareModelToDestroy);
                        // Guards against a missing container or drop controller before playing the
                        // idle animation.
                        if(cc != null && cc.dropController != null)
                        {
                            cc.dropController.AnimateRainbowDestroyIdle();
                        }
                        
                        finishedTrails.Add(squareModelToDestroy);
                        // Only the callback that brings the count up to the number of targets
                        // schedules the cleanup.
                        if(finishedTrails.Count >= positionsToRemove.Count)
                        {
                            // wait for idle
                            DOTween.Sequence().AppendInterval(1).OnComplete(() =>
                            {
                                foreach (SquareModel modelToDestroy in finishedTrails)
                                {
                                    // Unlocked with the same key as the lock, regardless of the
                                    // square's current contents.
                                    BoardManager.Instance.UnlockSquare(modelToDestroy.pos, $"{pos}ConsumeRainbowHammer");

                                    if (modelToDestroy.HasDrop())
                                    {
                                        if (!modelToDestroy.HasObstacle() )
                                        {
                                            // Type captured before the drop is destroyed, for the
                                            // tween and the neighbour trigger.
                                            DropType dropType = modelToDestroy.container.drop.type;

                                            DropManager.Instance.DestroyDropByRainbow(modelToDestroy.pos, () => {

                                                // Sends a tween of the destroyed drop's type toward
                                                // the target display, passing 0 and 0.
                                                TargetManager.Instance.CreateDropTween(modelToDestroy.pos, dropType, 0, 0);
                                            }, () => { });
                                            TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp, DropType.Rainbow);
                                            TriggerRouter.TriggerAround(modelToDestroy.pos, TriggerSource.Neighbor, dropType);
                                        }
                                        else if(ObstacleManager.Instance.GetPriorObstacle(modelToDestroy.pos) != null)
                                        {
                                            TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp, DropType.Rainbow);
                                            ContainerManager.Instance.GetContainerController(modelToDestroy.pos).dropController.ResetAnimation();
                                        }
                                    }
                                    
                                }

                                // Only the origin is triggered; unlike ConsumeRainbow, there is no
                                // DropDestroy trigger around it.
                                TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Rainbow);
                                // Half a second later, input, gravity and spawners return and the
                                // tracker key is freed.
                                DOTween.Sequence().AppendInterval(.5f).OnComplete(() =>
                                {                                    
                                    StateManager.Instance.UnlockUserActions();
                                    GravityManager.Instance.EnableGravity();
                                    SpawnManager.Instance.EnableAllSpawners();
                                    
                                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                                });
                            });
                            
                        }
                        
                        
                    });
                }
            }
            else
            {
                // With no targets, everything is restored immediately and gravity is checked at
                // the origin.
                StateManager.Instance.UnlockUserActions();
                GravityManager.Instance.EnableGravity();
                SpawnManager.Instance.EnableAllSpawners();
                    
                TriggerRouter.Trigger(position, TriggerSource.PowerUp, DropType.Rainbow);
                GravityManager.Instance.CheckSquareGravity(pos);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
            }
        }

        /// <summary>
        /// Sorts in place by descending row, then ascending column: (row 2, col 1), (row 5, col 3),
        /// (row 5, col 0) becomes (5,0), (5,3), (2,1).
        /// </summary>
        private void SortSquarePositions(List<SquarePosition> positions)
        {
            positions.Sort((p1, p2) =>
            {
                if (p1.row != p2.row)
                {
                    return p2.row.CompareTo(p1.row);
                }
                    
                return p1.col.CompareTo(p2.col);
            });
        }

        /// <summary>
        /// Groups candidate drops by type and returns one group. A square qualifies only if it is
        /// unlocked, not empty, free of any obstacle that forbids rainbow selection, and holds a
        /// drop that is not a power-up. The returned list is the dictionary's own list, not a copy.
        /// </summary>
        public List<SquarePosition> GetRainbowTriggerPositions(DropType selectedType = DropType.None, bool discardTargets = false)
        {
            List<SquarePosition> positionsToRemove = new List<SquarePosition>();

            // Starts as the selection; overwritten only when the selected type has no candidates.
            DropType dropType = selectedType;

            Dictionary<DropType, List<SquarePosition>> potentialDropDictionary = new Dictionary<DropType, List<SquarePosition>>();

            foreach(SquareModel squareModel in BoardManager.Instance)
            {
                // Squares held by another effect are never targeted.
                if (BoardManager.Instance.IsLocked(squareModel.pos))
                {
                    continue;
                }

                if (squareModel.IsEmpty())
                {
                    continue;
                }

                // An obstacle blocks selection unless its prior obstacle has allowRainbowSelection
                // set.
                if(squareModel.HasObstacle() && !ObstacleManager.Instance.GetPriorObstacle(squareModel.pos).allowRainbowSelection)
                {
                    continue;
                }

                // Existing power-ups are never picked as rainbow targets.
                if(squareModel.container.drop == null || PowerUpManager.Instance.IsPowerUp(squareModel.container.drop))
                {
                    continue;
                }

                DropType type = squareModel.container.drop.type;

                if (!potentialDropDictionary.ContainsKey(type))
                {
                    potentialDropDictionary.Add(type, new List<SquarePosition>());
                }

                potentialDropDictionary[type].Add(squareModel.pos);
            }

            // The requested type wins whenever at least one of its drops qualifies.
            if (potentialDropDictionary.ContainsKey(selectedType))
            {
                positionsToRemove = potentialDropDictionary[selectedType];
            }
            else
            {
                // Otherwise the largest group wins; because the comparison is strictly greater, a
                // tie keeps the type enumerated first. Groups of 4 and 6 give the group of 6.
                int maxCount = 0;
                dropType = DropType.None;

                foreach (DropType type in potentialDropDictionary.Keys)
                {
                    // When discardTargets is set, types that are both spawn-limited and current
                    // targets are passed over.
                    if(discardTargets && SpawnManager.Instance.IsLimitedDrop(type) && TargetManager.Instance.IsTarget(type))
                    {
                        continue;
                    }
                    if (potentialDropDictionary[type].Count > maxCount)
                    {
                        maxCount = potentialDropDictionary[type].Count;
                        dropType = type;
                    }
                }

                // If every type was passed over or nothing qualified, dropType stays None and,
                // unless a None group exists, the empty list is returned.
                if (potentialDropDictionary.ContainsKey(dropType))
                {
                    positionsToRemove = potentialDropDictionary[dropType];
                }
            }

            return positionsToRemove;
        }

        /// <summary>
        /// Collects every non-block square that holds no rainbow drop, empty squares included.
        /// </summary>
        private List<SquarePosition> GetRainbowComboTriggerPositions()
        {
            List<SquarePosition> potentialPositionsToRemove = new List<SquarePosition>();

            foreach(SquareModel squareModel in BoardManager.Instance)
            {
                if(squareModel.type != SquareType.Block)
                {
                    // Squares without a drop are accepted as well as squares whose drop is not a
                    // rainbow.
                    if((squareModel.HasDrop() && squareModel.container.drop.type != DropType.Rainbow) || !squareModel.HasDrop())
                    {
                        potentialPositionsToRemove.Add(squareModel.pos);
                    }
                }
            }
            
            List<SquarePosition> positionsToRemove = new List<SquarePosition>();

            // Second pass keeps only positions that validate on the board and are still not
            // blocks.
            foreach (SquarePosition position in potentialPositionsToRemove)
            {
                if (!BoardManager.Instance.ValidatePosition(position)) continue;

                SquareModel squareModel = BoardManager.Instance.GetSquare(position);
                
                if(squareModel.type != SquareType.Block)
                {
                    positionsToRemove.Add(position); 
                }
            }
        
            return positionsToRemove;
        }

        /// <summary>
        /// Euclidean length of the offset: (3, 4) gives 5.
        /// </summary>
        public float Magnitude(int col, int row)
        {
            return Mathf.Sqrt((col * col + row * row));
        }

        /// <summary>
        /// Does nothing, because the class holds no state.
        /// </summary>
        public void Clear()
        {

        }
    }
    
   
}
