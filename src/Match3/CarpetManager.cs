/*
 * Keeps the set of board positions covered with carpet and spreads carpet to new squares.
 * CreateCarpetModel records a position and adds it to LimitManager's counter. Visuals are either
 * pooled item objects, when itemMode is on, or border updates fired by a pooled spawn animation.
 * TryCreateCarpets spreads to every given position if any of them has carpet that can spread.
 * TryCreateCarpet spreads from one source square to one target square. Clear resets the models,
 * the borders and the objects.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;

namespace Match3
{
    public class CarpetManager : MonoBehaviour
    {
        /// <summary>
        /// The set is the model of which squares have carpet. carpetObjects holds the spawned item
        /// per position, in item mode only.
        /// </summary>
        private HashSet<SquarePosition> carpets = new HashSet<SquarePosition>();
        private Dictionary<SquarePosition, GameObject> carpetObjects = new Dictionary<SquarePosition, GameObject>();

        public static CarpetManager Instance;

        public CarpetBordersController carpetBordersController;
        public GameObject carpetItemPrefab;
        public GameObject carpetAnimationPrefab;
        public Transform carpetRoot;
        public bool itemMode = true;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Builds visuals only for positions already in the set, so models added during level load
        /// must come before this call. levelModel is unused.
        /// </summary>
        public void InitLevel(LevelModel levelModel)
        {
            foreach (var carpetPosition in carpets)
            {
                if (itemMode)
                    CreateCarpetObject(carpetPosition);
                else
                    carpetBordersController.UpdateBordersAt(carpetPosition);
            }
        }

        /// <summary>
        /// Every carpet model adds to LimitManager's counter under the given obstacle type.
        /// </summary>
        public void CreateCarpetModel(SquareModel square, ObstacleType obstacleType)
        {
            LimitManager.Instance.AddToCounter(square, obstacleType);
            carpets.Add(square.pos);
        }

        /// <summary>
        /// The object comes from the TrashMan pool. Dictionary.Add throws if the position already
        /// has an object.
        /// </summary>
        public void CreateCarpetObject(SquarePosition position)
        {
            GameObject obj = TrashMan.spawn(carpetItemPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            obj.transform.SetParent(carpetRoot);
            carpetObjects.Add(position, obj);
        }

        public void TryCreateCarpets(List<SquarePosition> positions)
        {
            // Spreads to all positions when at least one of them carries carpet that can spread.
            // Each target is still checked in CreateCarpetAt.
            if (HasAnyCarpet(positions) && CanSpreadCarpet(positions))
            {
                CreateCarpetsAt(positions);
            }
        }

        public void TryCreateCarpet(SquarePosition sourcePosition, SquarePosition position)
        {
            if (HasCarpet(sourcePosition) && CanSpreadCarpet(sourcePosition))
            {
                CreateCarpetAt(position);
            }
        }

        public void CreateCarpetsAt(List<SquarePosition> positions)
        {
            foreach (SquarePosition position in positions)
            {
                CreateCarpetAt(position);
            }
        }

        /// <summary>
        /// The target must be new to carpet, valid on the board, free of blocks, and a real square.
        /// Any obstacle on it must allow carpet spread.
        /// </summary>
        public void CreateCarpetAt(SquarePosition position)
        {
            if (!HasCarpet(position) && BoardManager.Instance.ValidatePosition(position) && CheckSquare(position))
            {
                SquareModel square = BoardManager.Instance.GetSquare(position);

                if (square != null && square.type != SquareType.None && (!square.HasObstacle() || square.container.GetPriorObstacle().allowCarpetSpread))
                {
                    CrateCarpetImmediate(position);
                }
            }
        }

        /// <summary>
        /// Only checks for an existing carpet. It adds Carpet1 to the counter and counts one toward
        /// the Carpet target.
        /// </summary>
        public void CrateCarpetImmediate(SquarePosition position)
        {
            if (!HasCarpet(position))
            {
                CreateCarpetModel(BoardManager.Instance.GetSquare(position), ObstacleType.Carpet1);

                if (itemMode)
                {
                    CreateCarpetObject(position);
                }
                else
                {
                    // In border mode, the animation decides when the borders update. The spawned
                    // object goes back to the pool when the animation completes.
                    GameObject animation = TrashMan.spawn(carpetAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
                    animation.transform.SetParent(carpetRoot);

                    CarpetAnimationComponent animationComponent = animation.GetComponent<CarpetAnimationComponent>();

                    animationComponent.RegisterUpdateBordersEvent(() =>
                    {
                        carpetBordersController.UpdateBordersAt(position);
                    });

                    animationComponent.RegisterAnimationCompleteEvent(() =>
                    {
                        TrashMan.despawn(animation);
                    });
                }

                TargetManager.Instance.AddToTarget(TargetType.Carpet);
            }
        }

        private bool CheckSquare(SquarePosition position)
        {
            return BlockManager.Instance.GetBlock(position) == null;
        }

        public bool CanSpreadCarpet(List<SquarePosition> positions)
        {
            foreach (var pos in positions)
            {
                if (CanSpreadCarpet(pos))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Spreading needs carpet on the square and either no obstacle or a prior obstacle that
        /// allows carpet spread.
        /// </summary>
        public bool CanSpreadCarpet(SquarePosition position)
        {
            if (HasCarpet(position))
            {
                if (!position.squareModel.HasObstacle() || position.squareModel.container.GetPriorObstacle().allowCarpetSpread)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasAnyCarpet(List<SquarePosition> positions)
        {
            foreach (var pos in positions)
            {
                if (HasCarpet(pos))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasCarpet(SquarePosition position)
        {
            return carpets.Contains(position);
        }

        /// <summary>
        /// Like CanSpreadCarpet, but also requires the position to be valid on the board.
        /// </summary>
        public bool CanCarryCarpet(SquarePosition position)
        {
            if (HasCarpet(position) && BoardManager.Instance.ValidatePosition(position) && CanSpreadCarpet(position))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pooled objects are despawned before the dictionary is emptied.
        /// </summary>
        public void Clear()
        {
            carpets.Clear();

            carpetBordersController.Clear();

            foreach (var currentCarpet in carpetObjects.Values)
                TrashMan.despawn(currentCarpet);

            carpetObjects.Clear();
        }
    }
}
