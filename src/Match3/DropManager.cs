/*
 * Creates drop models and their pooled objects inside containers, and runs drop removals as
 * animations on the squares' controllers. Creation fills the ContainerModel first and updates
 * LimitManager, then spawns the container object if needed and a drop prefab under its content
 * root. A removal path usually starts the animation, calls TriggerRouter.TriggerAround with the
 * drop type and clears the model through ContainerManager.RemoveContainerAt. The objects are
 * despawned by DestroyContainerOf only in the animation's end callback. Batch methods count
 * per-square callbacks so that their own callbacks fire once, after every square has reported.
 */
using System;
using System.Collections.Generic;
using Match3.Views;
using RSG;
using UnityEngine;

namespace Match3
{
    public class DropManager : MonoBehaviour
    {
        public static DropManager Instance;

        [Header("Target Sprites")]
        public Sprite dropColor6;
        public Sprite dropGlowColor6;
        public Sprite bombTargetSprite;
        public Sprite fireworkTargetSprite;
        public Sprite rainbowTargetSprite;
        public Sprite planeTargetSprite;
        public Sprite dropAnyPowerUp;
        public Sprite anyCookie;
        public Sprite dropCookieAnimal1;
        public Sprite dropCookieAnimal2;
        public Sprite dropCookieAnimal3;
        public Sprite boxObstacle;
        public Sprite biscuitObstacle;
        public Sprite chainObstacle;
        public Sprite stoneObstacle;
        public Sprite candleObstacle;
        public Sprite gnomeSprite;
        public Sprite dropCoconut;
        public Sprite dropIceCube;
        public Sprite breadsterTarget;
        public Sprite cupcakeTarget;
        public Sprite jamTargetSprite;
        public Sprite carpetTargetSprite;

        public Sprite honeyTargetSprite;
        public Sprite almondTargetSprite;
        public Sprite almondTweenSprite;

        public Sprite iceCreamTargetSprite;
        public Sprite smoothieTargetSprite;
        public Sprite gnomeTargetSprite;
        public Sprite iceTargetSprite;
        public Sprite boxTargetSprite;
        public Sprite blackBoxTargetSprite;


        [Header("Prefabs")]
        public GameObject almondPrefab;
        public GameObject dropBombPrefab;
        public GameObject dropFireworkPrefab;
        public GameObject dropRainbowPrefab;
        public GameObject dropPlanePrefab;
        public GameObject dropColorPrefab;
        public GameObject cookieAnimalPrefab;

        void Awake()
        {
            Instance = this;
        }

        public void InitLevel(LevelModel levelModel)
        {
            // Expects the models to be filled already; squares without a drop are skipped inside
            // CreateDropObjectFromModel.
            foreach (var square in levelModel.squares.Values)
            {
                CreateDropObjectFromModel(square.pos);
            }
        }

        public void CreateDrop(SquarePosition position, DropType dropType, bool isStable)
        {
            // DropType.Empty is ignored, so no container or object is made for it.
            if (dropType == DropType.Empty)
                return;
            var square = BoardManager.Instance.GetSquare(position);

            CreateDropModel(square, dropType, isStable);
            CreateDropObjectFromModel(position);
        }

        public void CreateDropModel(SquareModel square, DropType dropType, bool isStable)
        {
            if (dropType == DropType.Empty)
                return;
            // A container model is made on demand, so calling this on an empty square gives it a
            // new guid.
            if (square.IsEmpty())
            {
                ContainerManager.Instance.CreateContainerModel(square);
            }

            square.container.stable = isStable;

            // RandomColor picks from the level's drop set and tries again while the pick would
            // form a match on the initial board. Each new try draws from GetSubDropSet of the
            // rejected type.
            if (dropType != DropType.RandomColor)
            {
                square.container.drop = DropModelFactory.Create(dropType);
            }
            else
            {
                DropSet dropSet = LevelManager.Instance.currentLevelData.dropSet;

                // The loop also ends when the set has no types left, and the drop tried last then
                // stays assigned even though it matches.
                while (dropSet.dropTypes.Count > 0)
                {
                    DropType currentDropType = dropSet.GetRandomDropType(false);
                    square.container.drop = DropModelFactory.Create(currentDropType);

                    if (!MatchManager.Instance.CheckInitialBoardMatches(square.pos))
                        break;
                    dropSet = dropSet.GetSubDropSet(currentDropType);
                }
            }

            // This is the counterpart of DeleteFromCounter in ContainerManager.RemoveContainerAt.
            LimitManager.Instance.AddToCounter(square, square.container.drop.type);
        }

        public void CreateDropObjectFromModel(SquarePosition position)
        {
            var square = BoardManager.Instance.GetSquare(position);

            if (square.HasDrop())
            {
                // Makes sure the container object exists; for a container already spawned the guid
                // check turns this into a no-op.
                ContainerManager.Instance.CreateContainerObjFromModel(square);
                var parent = ContainerManager.Instance.GetContainerContentRoot(square).transform;
                // The drop is spawned at the content root's position and then zeroed locally, so
                // after parenting it sits exactly on the root.
                GameObject dropObj = TrashMan.spawn(GetDropPrefab(square.container.drop.type), parent.position, Quaternion.identity);
                dropObj.transform.SetParent(parent);
                dropObj.transform.localPosition = Vector3.zero;

                var dropController = dropObj.GetComponent<DropController>();
                dropController.SetDrop(square.container.drop);

                // The controller gets the model and the new drop controller before the view
                // refresh, so UpdateView sees the complete state.
                ContainerManager.Instance.GetContainerController(square).SetModel(square.container);
                ContainerManager.Instance.GetContainerController(square).dropController = dropController;
                ContainerManager.Instance.GetContainerController(square).dropController.view.ResetSpriteRotations();
                ContainerManager.Instance.GetContainerController(square).containerView.UpdateView();
            }
        }

        public void CreatePowerUp(SquarePosition position, DropType dropType, bool isFast, Action nearEnd, Action onComplete)
        {
            var pos = position;
            var square = BoardManager.Instance.GetSquare(position);

            // Only the old drop object is despawned. The container and its guid stay, so
            // CreateDrop reuses them and CreateDropModel replaces the drop model in place.
            if (square.HasDrop())
            {
                DestroyDropObj(square);
            }

            CreateDrop(position, dropType, true);

            square.container.drop.isMatchable = false;

            // The square is locked under its position plus "PowerUpSpawn" and unlocked in the
            // near-end callback, before nearEnd runs and ahead of onComplete.
            BoardManager.Instance.LockSquare(position, pos.ToString() + "PowerUpSpawn");
            ContainerManager.Instance.GetContainerController(square).AnimateSpawnPowerUp(position, isFast, () =>
            {
                BoardManager.Instance.UnlockSquare(position, pos.ToString() + "PowerUpSpawn");
                nearEnd();
            }, () =>
                onComplete());
        }

        /// <summary>
        /// removedGuid is filled only after AnimateDestroy is started, and is read only when the
        /// end callback runs, so it must not fire at once. When the square has an obstacle the
        /// container stays on the square; otherwise it is despawned when the animation ends.
        /// </summary>
        public void RemoveDrop(SquarePosition position, Action nearEnd, Action onComplete, bool triggerAround = true)
        {
            // Does nothing, and fires neither callback, when the position has no registered
            // container.
            if (ContainerManager.Instance.HasContainerAt(position))
            {
                var square = BoardManager.Instance.GetSquare(position);
                var removedGuid = Guid.Empty;

                var containerController = ContainerManager.Instance.GetContainerController(square);

                containerController.AnimateDestroy(() =>
                {
                    nearEnd();
                }, () =>
                {
                    onComplete();
                    // HasObstacle is read when the animation ends, not when it starts.
                    if (!square.HasObstacle())
                    {
                        ContainerManager.Instance.DestroyContainerOf(removedGuid);
                    }
                });

                // TriggerAround runs before RemoveContainerAt because it reads the drop type from
                // square.container, which the removal sets to null.
                if (triggerAround)
                {
                    TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, square.container.drop.type);
                }

                // With an obstacle, the container model and its object stay registered and only
                // the animation runs.
                if (!square.HasObstacle())
                {
                    removedGuid = ContainerManager.Instance.RemoveContainerAt(square);
                }
            }
        }

        /// <summary>
        /// targetCount counts every position; a square with no container counts as done at once,
        /// and with no positions both callbacks fire at once.
        /// </summary>
        public void RemoveDrops(List<SquarePosition> positions, Action nearEnd, Action onComplete)
        {
            int completeCount = 0;
            int nearEndCount = 0;
            int targetCount = positions.Count;
            // No return follows this; with no positions the loop simply runs zero times.
            if (targetCount == 0)
            {
                nearEnd();
                onComplete();
            }

            foreach (var position in positions)
            {
                // Example: positions A with a container and B without. B raises both counts to 1
                // at once; A's callbacks raise them to 2, which equals targetCount, and nearEnd
                // and onComplete each fire once.
                if (ContainerManager.Instance.HasContainerAt(position))
                {
                    RemoveDrop(position, () =>
                    {
                        nearEndCount++;

                        if (nearEndCount == targetCount)
                        {
                            nearEnd();
                        }
                    }, () =>
                    {
                        completeCount++;

                        if (completeCount == targetCount)
                        {
                            onComplete();
                        }
                    });
                }
                else
                {
                    nearEndCount++;
                    completeCount++;

                    if (nearEndCount == targetCount)
                    {
                        nearEnd();
                    }

                    if (completeCount == targetCount)
                    {
                        onComplete();
                    }
                }
            }
        }

        private void DestroyDropObj(SquareModel square)
        {
            // Precondition: the square has a registered controller. Only the drop object is
            // despawned; the container and the models are left as they are.
            ContainerController containerController = ContainerManager.Instance.GetContainerController(square);
            if (containerController.dropController != null)
            {
                containerController.dropController.Clear();
                TrashMan.despawn(containerController.dropController.gameObject);
                containerController.dropController = null;
            }
        }

        public void MergeDrop(SquarePosition from, SquarePosition to, Action onComplete)
        {
            if (ContainerManager.Instance.HasContainerAt(from))
            {
                var square = BoardManager.Instance.GetSquare(from);
                var removedGuid = Guid.Empty;

                var containerController = ContainerManager.Instance.GetContainerController(square);

                // Moves the drop from one square toward the other with AnimateCreatePowerUp.
                // Unlike RemoveDrop there is no near-end callback and TriggerAround always runs.
                containerController.AnimateCreatePowerUp(from, to, () =>
                {
                    // The despawn runs before onComplete, so the caller's callback sees the
                    // objects already back in the pool.
                    if (!square.HasObstacle())
                    {
                        ContainerManager.Instance.DestroyContainerOf(removedGuid);
                    }
                    onComplete();
                });

                BoardManager.Instance.AnimateSquareView(from);
                // Reads the drop type before the model is cleared below.
                TriggerRouter.TriggerAround(from, TriggerSource.DropDestroy, square.container.drop.type);

                if (!square.HasObstacle())
                {
                    square.container.drop = null;
                    removedGuid = ContainerManager.Instance.RemoveContainerAt(square);
                }
            }
        }

        /// <summary>
        /// Squares with no container add to the count at once so the total can still be reached;
        /// with no positions onComplete fires at once.
        /// </summary>
        public void MergeDrops(List<SquarePosition> fromPositions, SquarePosition to, Action onComplete)
        {
            int completeCount = 0;
            int targetCount = fromPositions.Count;
            if (targetCount == 0)
            {
                onComplete();
            }

            foreach (var position in fromPositions)
            {
                // Example: with three positions that all have containers, onComplete fires on the
                // third MergeDrop callback.
                if (ContainerManager.Instance.HasContainerAt(position))
                {
                    MergeDrop(position, to, () =>
                    {
                        completeCount++;

                        if (completeCount == targetCount)
                        {
                            onComplete();
                        }
                    });
                }
                else
                {
                    completeCount++;

                    if (completeCount == targetCount)
                    {
                        onComplete();
                    }
                }
            }
        }

        public void DestroyDropByPowerUp(SquarePosition position, Action nearEnd, Action onComplete)
        {
            // Unlike RemoveDrop, the container is removed whether or not the square has an
            // obstacle. A position without a container fires both callbacks at once.
            if (ContainerManager.Instance.HasContainerAt(position))
            {
                var square = BoardManager.Instance.GetSquare(position);
                var removedGuid = Guid.Empty;

                var containerController = ContainerManager.Instance.GetContainerController(square);

                containerController.AnimatePowerUpDestroy(() =>
                {
                    nearEnd();
                }, () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(removedGuid);
                    onComplete();
                });

                TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, square.container.drop.type);
                // The end callback captures removedGuid as a variable, so this assignment, made
                // after the animation starts, is the value DestroyContainerOf receives.
                removedGuid = ContainerManager.Instance.RemoveContainerAt(square);
            }
            else
            {
                nearEnd();
                onComplete();
            }
        }

        /// <summary>
        /// Follows the same flow as DestroyDropByPowerUp, using the rainbow animation.
        /// </summary>
        public void DestroyDropByRainbow(SquarePosition position, Action nearEnd, Action onComplete)
        {
            if (ContainerManager.Instance.HasContainerAt(position))
            {
                var square = BoardManager.Instance.GetSquare(position);
                var removedGuid = Guid.Empty;

                var containerController = ContainerManager.Instance.GetContainerController(square);

                containerController.AnimateRainbowDestroy(() =>
                {
                    nearEnd();
                }, () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(removedGuid);
                    onComplete();
                });

                TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, square.container.drop.type);
                removedGuid = ContainerManager.Instance.RemoveContainerAt(square);
            }
            else
            {
                nearEnd();
                onComplete();
            }
        }

        public void DestroyDropByFirework(SquareModel squareModelToRemove, int diffCol, int diffRow, Action nearEnd, Action onComplete)
        {
            // Precondition: the square has a registered container holding a drop, and nothing
            // checks this. The controller and drop type are read before RemoveContainerAt sets
            // square.container to null.
            var squarePos = squareModelToRemove.pos;
            var containerController = ContainerManager.Instance.GetContainerController(squareModelToRemove);
            var dropType = squareModelToRemove.container.drop.type;

            // The model is cleared before the animation starts, so the square already reads as
            // empty while the drop animates.
            var removedGuid = ContainerManager.Instance.RemoveContainerAt(squareModelToRemove);

            // When TargetManager.CanAdd accepts the type, the drop goes through ImmediateDestroy;
            // otherwise it plays the firework animation with the column and row differences.
            if (!TargetManager.Instance.CanAdd(dropType))
            {
                containerController.dropController.AnimateFireworkDestroy(diffCol, diffRow, () =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(removedGuid);
                    onComplete();
                });
            }
            else
            {
                containerController.dropController.ImmediateDestroy(() =>
                {
                    nearEnd();
                },
                () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(removedGuid);
                    onComplete();
                });
            }

            // Uses the saved position and type, since the model is gone by this point.
            TriggerRouter.TriggerAround(squarePos, TriggerSource.DropDestroy, dropType);
        }

        public void DestroyDropByBomb(int stage,
            SquarePosition bombPosition,
            SquarePosition position,
            Action nearEnd,
            Action onComplete)
        {
            // Follows the same order as DestroyDropByFirework and passes the stage and bomb
            // position to AnimateBombStageDestroy.
            var square = BoardManager.Instance.GetSquare(position);
            var containerController = ContainerManager.Instance.GetContainerController(square);
            var dropType = square.container.drop.type;

            var removedGuid = ContainerManager.Instance.RemoveContainerAt(square);

            if (!TargetManager.Instance.CanAdd(dropType))
            {
                containerController.dropController.AnimateBombStageDestroy(stage, true, bombPosition, position, () =>
                {
                    nearEnd();
                }, () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(removedGuid);
                    onComplete();
                });
            }
            else
            {
                containerController.dropController.ImmediateDestroy(() =>
                {
                    nearEnd();
                }, () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(removedGuid);
                    onComplete();
                });
            }

            TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy, dropType);
        }

        public void DestroyAlmond(SquarePosition position, Action nearEnd, Action<GameObject> onStartTween, Action onComplete)
        {
            // Has three callbacks, and onStartTween receives the GameObject passed out by
            // AnimateAlmondDestroy. Unlike the other removal paths it calls no TriggerAround.
            if (ContainerManager.Instance.HasContainerAt(position))
            {
                var square = BoardManager.Instance.GetSquare(position);
                var removedGuid = Guid.Empty;

                var containerController = ContainerManager.Instance.GetContainerController(square);

                containerController.AnimateAlmondDestroy(() =>
                {
                    nearEnd.Invoke();
                }, (GameObject almondObj) =>
                {
                    onStartTween.Invoke(almondObj);
                }, () =>
                {
                    ContainerManager.Instance.DestroyContainerOf(removedGuid);
                    onComplete();
                });

                removedGuid = ContainerManager.Instance.RemoveContainerAt(square);
            }
            else
            {
                nearEnd();
                onComplete();
            }
        }


        public bool IsCookie(DropType type)
        {
            // Returns true only for the three CookieAnimal types.
            return type == DropType.CookieAnimal1 || type == DropType.CookieAnimal2 || type == DropType.CookieAnimal3;
        }

        public GameObject GetDropPrefab(DropType dropType)
        {
            // All six color types share dropColorPrefab and the three cookie types share
            // cookieAnimalPrefab; unlisted types such as RandomColor return null. Prefabs are read
            // through Instance, so the singleton's prefabs are returned whichever object this is
            // called on.
            switch (dropType)
            {
                case DropType.Color1:
                case DropType.Color2:
                case DropType.Color3:
                case DropType.Color4:
                case DropType.Color5:
                case DropType.Color6:
                    return Instance.dropColorPrefab;

                case DropType.CookieAnimal1:
                case DropType.CookieAnimal2:
                case DropType.CookieAnimal3:
                    return Instance.cookieAnimalPrefab;

                case DropType.Bomb:
                    return Instance.dropBombPrefab;

                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                    return Instance.dropFireworkPrefab;

                case DropType.Rainbow:
                    return Instance.dropRainbowPrefab;

                case DropType.Plane:
                    return Instance.dropPlanePrefab;

                case DropType.Almond:
                    return Instance.almondPrefab;

                default:
                    return null;
            }
        }
    }
}
