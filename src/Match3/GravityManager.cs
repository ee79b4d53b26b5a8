/*
 * Makes board contents fall after squares empty. CheckSquareGravities sorts a batch of positions
 * into movable, empty and spawn-point groups, then drives CheckSquareGravity on each. That call
 * either finds a fall path for a square's container or asks GravityPathSearcher what should fill
 * an empty square, firing a spawner or portal where one applies. Fall moves the container in the
 * model at once, then animates it. Its callbacks re-run gravity around the vacated square and the
 * target, then check for a match. Each container carries a stable flag that marks whether it has
 * come to rest.
 */
using Match3;
using System;
using System.Collections.Generic;
using FluxFramework.LeoTween;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DG.Tweening;
using DG.Tweening.Plugins;
using System.Linq;
using FluxFramework;
using UnityEngine;

namespace Match3
{
    public class GravityManager : MonoBehaviour
    {
        public static GravityManager Instance;
        public Match3SoundComponent teaCupExitAudio;

        /// <summary>
        /// While true, CheckSquareGravity returns false at once, so nothing falls or spawns.
        /// </summary>
        private bool disableGravity = false;
        private GravityPathSearcher gravityPathSearcher = new GravityPathSearcher();

        private void Awake()
        {
            Instance = this;
        }

        public void Init()
        {
            disableGravity = false;
        }

        /// <summary>
        /// Movable squares go first, then spawn points, then plain empty squares. An empty square's
        /// result can depend on what the earlier passes have already moved.
        /// </summary>
        public void CheckSquareGravities(List<SquarePosition> positions)
        {
            List<SquarePosition> movableSquareModels = new List<SquarePosition>();
            List<SquarePosition> emptySquareModels = new List<SquarePosition>();
            List<SquarePosition> spawnPoints = new List<SquarePosition>();

            foreach (var position in positions)
            {
                // Each position is classified once. A non-empty square that cannot move joins no
                // list and is ignored.
                var squareModel = BoardManager.Instance.GetSquare(position);
                if (squareModel.IsEmpty())
                {
                    if (SpawnManager.Instance.IsSpawnPoint(position))
                    {
                        spawnPoints.Add(position);
                    }
                    else
                    {
                        emptySquareModels.Add(position);
                    }
                }
                else if (squareModel.CanMove())
                {
                    movableSquareModels.Add(position);
                }
            }

            // Movable squares are handled in ascending row order.
            movableSquareModels.Sort((SquarePosition d1, SquarePosition d2) =>
            {
                return d1.row.CompareTo(d2.row);
            });

            foreach (var squareModel1 in movableSquareModels)
            {
                CheckSquareGravity(squareModel1);
            }

            // Maps each column to the last square handled for it, starting with the first spawn
            // point found in that column. Later empty squares in the same column are judged by
            // their row gap to this entry.
            var updatedSpawnPoints = new Dictionary<int, SquarePosition>();
            foreach (var emptySquareModel in spawnPoints)
            {
                SpawnManager.Instance.ActSpawner(emptySquareModel);
                if (!updatedSpawnPoints.ContainsKey(emptySquareModel.col))
                {
                    updatedSpawnPoints.Add(emptySquareModel.col, emptySquareModel);
                }
            }

            // Empty squares are handled in descending row order, the reverse of the movable pass.
            emptySquareModels.Sort((SquarePosition d1, SquarePosition d2) =>
            {
                return d2.row.CompareTo(d1.row);
            });

            // The first square in a column is recorded, then dropped if its gravity check fails. A
            // row gap above 1 (recorded row 7, current row 5) checks gravity and updates the
            // record only on success. A gap of exactly 1 checks only when the square above cannot
            // fall into it, and always updates the record. Any other gap updates the record and
            // checks.
            foreach (var squareModel2 in emptySquareModels)
            {
                if (!updatedSpawnPoints.ContainsKey(squareModel2.col))
                {
                    updatedSpawnPoints.Add(squareModel2.col, squareModel2);
                    if (!CheckSquareGravity(squareModel2))
                    {
                        updatedSpawnPoints.Remove(squareModel2.col);
                    }
                }
                else if (updatedSpawnPoints[squareModel2.col].row - squareModel2.row > 1)
                {
                    if (CheckSquareGravity(squareModel2))
                    {
                        updatedSpawnPoints[squareModel2.col] = squareModel2;
                    }
                }
                else if (updatedSpawnPoints[squareModel2.col].row - squareModel2.row == 1)
                {
                    if (!gravityPathSearcher.IsFallable(squareModel2, squareModel2 + SquarePosition.Up))
                    {
                        CheckSquareGravity(squareModel2);

                    }
                    updatedSpawnPoints[squareModel2.col] = squareModel2;
                }
                else
                {
                    updatedSpawnPoints[squareModel2.col] = squareModel2;
                    CheckSquareGravity(squareModel2);
                }
            }
        }

        /// <summary>
        /// Returns true when something was set moving, spawned or pulled through a portal. Locked
        /// squares are skipped entirely.
        /// </summary>
        public bool CheckSquareGravity(SquarePosition position)
        {
            if (disableGravity) return false;

            if (BoardManager.Instance.IsLocked(position)) return false;

            var model = BoardManager.Instance.GetSquare(position);
            if (!model.IsEmpty())
            {
                return CheckMovableGravity(position);
            }
            else
            {
                return CheckEmptyGravity(position);
            }
        }

        private bool CheckEmptyGravity(SquarePosition position)
        {
            // The searcher names the square to pull from; when it finds none, the empty square
            // itself is used.
            var topSquare = gravityPathSearcher.FindPathForEmpty(position);
            if (topSquare == null) topSquare = position;

            // An empty source fills only when it is a spawn point. An empty square that is not a
            // spawn point returns false.
            if (topSquare.squareModel.IsEmpty())
            {
                if (SpawnManager.Instance.IsSpawnPoint(topSquare))
                {
                    SpawnManager.Instance.ActSpawner(topSquare);
                    return true;
                }
            }
            else
            {
                return CheckMovableGravity(topSquare);
            }

            return false;
        }

        /// <summary>
        /// A found path starts a fall and marks the container unstable. Otherwise a portal entry
        /// may take the container. If neither moves it, the container is marked stable, which can
        /// play its fall-stop animation.
        /// </summary>
        private bool CheckMovableGravity(SquarePosition position)
        {
            if (BoardManager.Instance.IsLocked(position)) return false;
            if (!position.squareModel.CanMove()) return false;

            var path = gravityPathSearcher.FindPathForMovable(position);
            if (path != null)
            {
                Fall(path);
                SetUnstable(position.squareModel);
                return true;
            }
            else
            {
                if (SpawnManager.Instance.IsPortalInPoint(position))
                {
                    if (SpawnManager.Instance.ActPortal(position))
                    {
                        return true;
                    }
                    else
                    {
                        SetStable(position.squareModel);
                        return false;
                    }

                }
                else
                {
                    SetStable(position.squareModel);
                    return false;
                }
            }
        }

        /// <summary>
        /// Passes on the searcher's result for the position unchanged.
        /// </summary>
        public bool SearchTopSquare(SquarePosition position)
        {
            var path = gravityPathSearcher.SearchBasicMovable(position);
            return path;
        }

        private void Fall(GravityPath path)
        {
            var from = path.from;
            var target = path.to;

            var cont = ContainerManager.Instance.GetContainerController(from.squareModel);
            // A container that is already animating is left as it is: no lock, no model change.
            if (cont.isMoving)
            {
                return;
            }
            

            // The lock key combines both positions' strings, and the unlock below builds the
            // identical key so it releases the same lock.
            BoardManager.Instance.LockSquare(target, from.ToString() + target.ToString());
            SetUnstable(from);

            // The returned key is kept so the last callback can unregister this same animation.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(cont.gameObject,$"Fall {from.ToString() + target.ToString()}");
            cont.AnimateTo(path, () =>
             {
                 // When nothing refills the vacated square, its left and right neighbours are
                 // checked in a random order, so sideways falls favour neither side.
                 if (!CheckSquareGravity(from))
                 {
                     if(UnityEngine.Random.Range(0,2)==0)
                     {
                         CheckSquareGravity(from + SquarePosition.Left);
                         CheckSquareGravity(from + SquarePosition.Right);
                     }
                     else
                     {
                         CheckSquareGravity(from + SquarePosition.Right);
                         CheckSquareGravity(from + SquarePosition.Left);
                     }

                 }
             }, () =>
             {
                 // The target is unlocked before its gravity is re-checked, since a locked square
                 // is skipped by CheckSquareGravity.
                 BoardManager.Instance.UnlockSquare(target, from.ToString() + target.ToString());
                 CheckSquareGravity(target);


                 if (target.squareModel.type != SquareType.Empty && !target.squareModel.IsEmpty())
                 {
                     cont.lastCurveIndex = 0;
                 }
             },
            () =>
            {
                // A match is looked for only once the target container has settled.
                if (IsStable(target))
                {
                    MatchManager.Instance.CheckLocalMatch(target);
                }
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
            });

            // The container moves in the model right after the animation starts, so the source
            // already reads as empty and the target as full while the tween is still running.
            target.squareModel.container = from.squareModel.container;
            from.squareModel.container = null;
        }

        public void DisableGravity()
        {
            disableGravity = true;
        }

        /// <summary>
        /// Re-enabling re-runs gravity over every square whose type is not Empty, catching anything
        /// that should have moved while gravity was off.
        /// </summary>
        public void EnableGravity()
        {
            disableGravity = false;

            var gravitySquarePositions = new List<SquarePosition>();
            foreach(var square in LevelManager.Instance.currentLevel.squares.Values)
            {
                if(square.type != SquareType.Empty)
                gravitySquarePositions.Add(square.pos);
            }
            Instance.CheckSquareGravities(gravitySquarePositions);
        }

        public void SetStable(SquareModel model)
        {
            // Acts only when an unstable container becomes stable, so the fall-stop animation
            // plays once per landing. A cookie taken at an exit point skips the animation.
            if (!model.IsEmpty() && !model.container.stable)
            {
                model.container.stable = true;

                if (!CheckExitPoint(model.pos))
                {
                    var controller = ContainerManager.Instance.GetContainerController(model);
                    if (controller != null)
                    {
                        controller.SetModel(model.container);
                        controller.AnimateFallStop();
                    }
                }
            }
        }

        public void SetStable(SquarePosition position)
        {
            SetStable(BoardManager.Instance.GetSquare(position));
        }

        public void SetUnstable(SquareModel model)
        {
            if (!model.IsEmpty())
            {
                model.container.stable = false;
            }
        }

        public void SetUnstable(SquarePosition position)
        {
            SetUnstable(BoardManager.Instance.GetSquare(position));
        }

        public bool IsStable(SquarePosition pos)
        {
            var model = BoardManager.Instance.GetSquare(pos);
            // Squares of type Empty, and squares with no container, always count as stable.
            if (model.type == SquareType.Empty) return true;
            return model.IsEmpty() ? true : model.container.stable;
        }

        /// <summary>
        /// An exit square holding a cookie drop is locked, tweened to the targets and cleared. When
        /// removal completes, the square is unlocked and gravity re-runs so it can refill. The
        /// method returns true only in that case.
        /// </summary>
        public bool CheckExitPoint(SquarePosition pos)
        {
            var square = BoardManager.Instance.GetSquare(pos);
            if (square.isExitPoint && square.HasDrop()
                && DropManager.Instance.IsCookie(square.container.drop.type))
            {
                BoardManager.Instance.LockSquare(square.pos, square.pos.ToString() + " CookieAnimal");
                TargetManager.Instance.CreateDropTween(square.pos, square.container.drop.type, 0, 0);

                DropManager.Instance.RemoveDrop(square.pos, () =>
                 {
                     BoardManager.Instance.UnlockSquare(square.pos, square.pos.ToString() + " CookieAnimal");
                     Instance.CheckSquareGravity(square.pos);
                 }, () => { });

                teaCupExitAudio.PlayAudio();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Holds no per-level state to reset; Init clears the disable flag instead.
        /// </summary>
        public void Clear()
        {
        }

    }
}
