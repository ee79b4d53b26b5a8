/*
 * Keeps the board's containers in two layers: a ContainerModel on each SquareModel, and a pooled
 * GameObject with a ContainerController and ContainerView that is registered under the model's
 * guid. Creation builds the model first, then spawns and registers its object. Removal happens in
 * two phases: RemoveContainerAt clears the model, lowers the LimitManager counters and moves the
 * controller into pendingRemovals, and DestroyContainerOf later despawns the drop, the obstacles
 * and the container, once the callers' animations finish. The animation invokers start swap
 * animations, count their callbacks so onComplete fires once, and swap the models right away; each
 * BoardManager lock taken here is released with the same key string.
 */
using Flux.UIComponents;
using System;
using System.Collections.Generic;
using Match3.Views;
using UnityEngine;

namespace Match3
{
    public class ContainerManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it is null for any caller that runs before this component's Awake.
        /// </summary>
        public static ContainerManager Instance;
        public GameObject containerPrefab;
        public Transform containersRoot;

        /// <summary>
        /// Holds live containers whose objects are spawned, keyed by ContainerModel.guid.
        /// HasContainerAt and GetContainerController only see containers listed here, so a square
        /// can hold a model and still read as having no container.
        /// </summary>
        Dictionary<Guid, ContainerController> containers = new Dictionary<Guid, ContainerController>();
        /// <summary>
        /// Holds controllers whose model was cleared by RemoveContainerAt but whose objects are
        /// still in the scene, waiting for DestroyContainerOf with the same guid.
        /// </summary>
        Dictionary<Guid, ContainerController> pendingRemovals = new Dictionary<Guid, ContainerController>();

        void Awake()
        {
            Instance = this;
        }

        public void CreateContainer(SquareModel square)
        {
            // The order matters: the object step reads square.container, which the model step
            // supplies when the square is empty.
            CreateContainerModel(square);
            CreateContainerObjFromModel(square);
        }

        public void CreateContainerModel(SquareModel square)
        {
            // A square that already has a container keeps it, and no new guid is made.
            if (square.IsEmpty())
                square.container = new ContainerModel();
        }

        public void CreateContainerObjFromModel(SquareModel square)
        {
            // The guid check makes repeat calls harmless, because a registered container is never
            // spawned twice. DropManager.CreateDropObjectFromModel calls this for squares that may
            // already have an object.
            if (!square.IsEmpty() && !containers.ContainsKey(square.container.guid))
            {
                // The object is spawned from the TrashMan pool at the square's world position and
                // parented under containersRoot, which is where Clear finds leftovers.
                var squarePosition = BoardManager.Instance.SquarePositionToRealGlobalPosition(square.pos);

                var container = TrashMan.spawn(containerPrefab, squarePosition, Quaternion.identity);
                container.transform.SetParent(containersRoot);
                container.name = "Container " + square.container.guid.ToString();

                var containerController = container.GetComponent<ContainerController>();

                var containerView = container.GetComponent<ContainerView>();
                // View and controller are linked both ways before registration, so any lookup
                // afterwards finds the view already set.
                containerView.SetModel(square.container, containerController);
                containerController.containerView = containerView;

                containers.Add(square.container.guid, container.GetComponent<ContainerController>());
            }
        }

        public GameObject GetContainerObject(SquareModel square)
        {
            // There is no check here. The square must have a model whose guid is registered, or
            // the dictionary indexer throws KeyNotFoundException.
            return containers[square.container.guid].gameObject;
        }

        public GameObject GetContainerContentRoot(SquareModel square)
        {
            // Has the same precondition as GetContainerObject.
            return containers[square.container.guid].contentRoot.gameObject;
        }

        public ContainerController GetContainerController(SquarePosition position)
        {
            // Returns null when the position has no square or the square has no container model.
            var square = BoardManager.Instance.GetSquare(position);

            if (square != null && !square.IsEmpty())
            {
                return GetContainerController(square);
            }

            return null;
        }

        public ContainerController GetContainerController(SquareModel square)
        {
            // Also returns null when a model exists but its object is not registered, for example
            // before it is spawned or after it moves to pendingRemovals.
            if (!square.IsEmpty() && containers.ContainsKey(square.container.guid))
            {
                return containers[square.container.guid];
            }

            return null;
        }

        public bool HasContainerAt(SquarePosition position)
        {
            var square = BoardManager.Instance.GetSquare(position);

            if (square != null && !square.IsEmpty())
            {
                // Returns true only when both a model and a registered object exist. A model made
                // by CreateContainerModel alone reads false.
                return containers.ContainsKey(square.container.guid);
            }

            return false;
        }

        //When finishing drop animations the references are not immediately removed
        public void DestroyContainerOf(Guid guid)
        {
            // Guids not in pendingRemovals do nothing, and that includes the Guid.Empty returned
            // by RemoveContainerAt for an empty square. Callers can therefore pass that result
            // straight in.
            if (pendingRemovals.ContainsKey(guid))
            {
                var target = pendingRemovals[guid];

                // The drop and obstacle objects go back to the pool one by one before the
                // container itself is despawned.
                if (target.dropController != null)
                {
                    target.dropController.Clear();
                    TrashMan.despawn(target.dropController.gameObject);
                    target.dropController = null;
                }

                foreach (var obstacle in target.obstacleControllers.Values)
                {
                    obstacle.Clear();
                    TrashMan.despawn(obstacle.gameObject);
                }

                target.obstacleControllers.Clear();
                target.Clear();

                // The model link is cut so the pooled controller holds no reference to the removed
                // ContainerModel when it is reused.
                target.containerModel = null;
                TrashMan.despawn(pendingRemovals[guid].gameObject);
                pendingRemovals.Remove(guid);
            }
        }

        /// <summary>
        /// Returns removed container's guid
        /// </summary>
        public Guid RemoveContainerAt(SquareModel square)
        {
            // Null or empty squares return Guid.Empty, which DestroyContainerOf ignores.
            if (square != null && !square.IsEmpty())
            {
                var guid = square.container.guid;

                // Only a registered object moves to pendingRemovals, but the model is cleared
                // either way. Example: a model with no spawned object still returns its guid, and
                // DestroyContainerOf then finds nothing to despawn.
                if (containers.ContainsKey(square.container.guid))
                {
                    pendingRemovals.Add(guid, containers[guid]);
                    containers.Remove(guid);
                }

                // Each counter is lowered once per removal, for the drop and for every obstacle.
                // This is the counterpart of AddToCounter in DropManager.CreateDropModel.
                if (square.HasDrop())
                {
                    LimitManager.Instance.DeleteFromCounter(square.container.drop.type);
                }

                if (square.HasObstacle())
                {
                    foreach (ObstacleModel obstacle in square.container.obstacles)
                    {
                        LimitManager.Instance.DeleteFromCounter(obstacle.type);
                    }
                }

                // From here on the square reads as empty, so HasContainerAt and
                // GetContainerController return false or null for it even while its object still
                // animates.
                square.container = null;

                return guid;
            }
            return Guid.Empty;
        }

        #region Animation Invokers

        public void Swap(SquarePosition from, SquarePosition to, Action onComplete)
        {
            // Precondition: the from square must have a registered container, because
            // GetContainerController(fromSquare) is used below without a null check.
            var fromSquare = BoardManager.Instance.GetSquare(from);
            var toSquare = BoardManager.Instance.GetSquare(to);

            // Plays two-way particles when the target square holds a container model, and a single
            // particle when it is empty.
            if (!toSquare.IsEmpty())
            {
                GetContainerController(fromSquare).AnimateSwapParticles(from, to);
            }
            else
            {
                GetContainerController(fromSquare).AnimateSingleSwapParticle(from, to);
            }

            int completeCount = 0;
            int targetCount = 0;

            // targetCount counts squares with a spawned container so onComplete fires once, after the
            // last of one or two animations.
            if (HasContainerAt(from)) targetCount++;
            if (HasContainerAt(to)) targetCount++;

            if (HasContainerAt(from))
            {
                GetContainerController(fromSquare).AnimatePrimarySwap(from, to, () =>
                {
                    completeCount++;

                    if (completeCount == targetCount)
                    {
                        onComplete();
                    }
                });
            }

            if (HasContainerAt(to))
            {
                GetContainerController(toSquare).AnimateSecondarySwap(to, from, () =>
                {
                    completeCount++;

                    if (completeCount == targetCount)
                    {
                        onComplete();
                    }
                });
            }

            //Swap model's containers
            var temp = fromSquare.container;
            // The models are swapped right after the animations start, not when they end.
            // Controllers are keyed by guid, so after this a lookup for each square returns the
            // controller moving into it.
            fromSquare.container = toSquare.container;
            toSquare.container = temp;
        }

        public void UndoSwap(SquarePosition from, SquarePosition to, Action onComplete)
        {
            var fromSquare = BoardManager.Instance.GetSquare(from);
            var toSquare = BoardManager.Instance.GetSquare(to);

            // Both squares are locked under their position plus "UndoSwap". The unlocks build the
            // identical strings, so changing one key without the other leaves a square locked.
            BoardManager.Instance.LockSquare(from, from.ToString() + "UndoSwap");
            BoardManager.Instance.LockSquare(to, to.ToString() + "UndoSwap");

            int completeCount = 0;
            int targetCount = 0;

            if (HasContainerAt(from)) targetCount++;
            if (HasContainerAt(to)) targetCount++;

            if (HasContainerAt(from))
            {
                // The roles are the reverse of Swap: the container at from plays the secondary
                // animation, and the container at to plays the primary one back toward from.
                GetContainerController(fromSquare).AnimateSecondarySwap(from, to, () =>
                {
                    completeCount++;

                    if (completeCount == targetCount)
                    {
                        // The squares are unlocked before onComplete, so the caller already sees
                        // them free.
                        BoardManager.Instance.UnlockSquare(from, from.ToString() + "UndoSwap");
                        BoardManager.Instance.UnlockSquare(to, to.ToString() + "UndoSwap");
                        onComplete();
                    }
                });
            }

            if (HasContainerAt(to))
            {
                GetContainerController(toSquare).AnimatePrimarySwap(to, from, () =>
                {
                    completeCount++;

                    if (completeCount == targetCount)
                    {
                        BoardManager.Instance.UnlockSquare(from, from.ToString() + "UndoSwap");
                        BoardManager.Instance.UnlockSquare(to, to.ToString() + "UndoSwap");
                        onComplete();
                    }
                });
            }

            //Swap model's containers
            var temp = fromSquare.container;
            fromSquare.container = toSquare.container;
            toSquare.container = temp;
        }
        
        public void SwapCombo(SquarePosition from, SquarePosition to, Action onComplete)
        {
            var fromSquare = BoardManager.Instance.GetSquare(from);

            // Only the from container animates, with a single particle. Both squares stay locked
            // under the "Swap" keys until it ends, and the models are not swapped here.
            BoardManager.Instance.LockSquare(from, from.ToString() + "Swap");
            BoardManager.Instance.LockSquare(to, to.ToString() + "Swap");

            GetContainerController(fromSquare).AnimateSingleSwapParticle(from, to);
            GetContainerController(fromSquare).AnimatePrimarySwap(from, to, () =>
            {
                BoardManager.Instance.UnlockSquare(from, from.ToString() + "Swap");
                BoardManager.Instance.UnlockSquare(to, to.ToString() + "Swap");
                onComplete();
            });
        }

        public void SwapUnavailable(SquarePosition from, SquarePosition to, Action onComplete)
        {
            var fromSquare = BoardManager.Instance.GetSquare(from);

            // Only the from square is locked. The unlock and onComplete both run from the
            // animation callback, so they happen only when a controller is found.
            BoardManager.Instance.LockSquare(from, from.ToString() + "SwapUnavailable");

            var containerController = GetContainerController(fromSquare);

            if (containerController != null)
            {
                containerController.AnimateSwapUnavailable(from, to, () =>
                {
                    BoardManager.Instance.UnlockSquare(from, from.ToString() + "SwapUnavailable");
                    onComplete();
                });
            }
        }

        #endregion

        public void Clear()
        {
            if (LevelManager.Instance.currentLevel != null)
            {
                foreach (var square in LevelManager.Instance.currentLevel.squares.Values)
                {
                    // RemoveContainerAt is chained straight into DestroyContainerOf, so each
                    // container passes through pendingRemovals and is despawned at once without
                    // waiting for any animation.
                    DestroyContainerOf(RemoveContainerAt(square));
                }
            }

            // Anything still parented under containersRoot is then destroyed with Destroy instead
            // of being returned to the pool; this can include containers still waiting in
            // pendingRemovals.
            foreach (Transform container in containersRoot)
            {
                Destroy(container.gameObject);
            }

            containers.Clear();
            pendingRemovals.Clear();
        }
    }
}
