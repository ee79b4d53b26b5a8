/*
 * Unity component that owns the match-3 board for the current level. It builds the border and
 * square views, places and sizes the orthographic board camera, and, for levels with several board
 * areas, slides `Match3Roots` from one area to the next. `currentLevel` and `activeBoardAreaIndex`
 * are shared by most members: the index decides which squares `ValidatePosition` accepts and which
 * ones enumerating this object yields. A per-square map of string labels records which squares are
 * locked. The position helpers convert between grid columns/rows and world coordinates centred on
 * `Match3Roots`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Enumerating this object yields the `SquareModel`s of the active board area (see
    /// `GetEnumerator`).
    /// </summary>
    public class BoardManager : MonoBehaviour, IEnumerable
    {
        /// <summary>
        /// Assigned in `Awake`, so when several instances exist the last one to wake is kept.
        /// </summary>
        public static BoardManager Instance;

        public BoardBordersController boardBordersController;
        public BoardSquaresController boardSquaresController;
        public BoardAreaMaskController boardAreaMaskController;


        public Camera boardCamera;
        public BackgroundFitter backgroundFitter;

        public Transform Match3Roots;
        public Transform animationsRoot;

        public Vector3 cameraOffset = new Vector3(-1.25f, 0, 0);
        private LevelModel currentLevel;

        /// <summary>
        /// Index into `currentLevel.boardAreas`. `InitBoard` sets it to the last area,
        /// `MultipleBoardStartAnimation` decrements it and `WaitAndMoveBoard` increments it. At 0,
        /// `ValidatePosition` accepts squares from every area.
        /// </summary>
        [NonSerialized]
        public int activeBoardAreaIndex = 0;
        /// <summary>
        /// Non-null while a forward move is running, so `NextBoardArea` cannot start a second one;
        /// the move's completion callback sets it back to null.
        /// </summary>
        private Coroutine boardMoveCoroutine;

        /// <summary>
        /// The outer key is the square's `pos.hash` and the inner keys are lock labels; the bool
        /// value is only ever set to true. A square counts as locked while its inner dictionary
        /// exists, and that dictionary is removed once its last label goes.
        /// </summary>
        private Dictionary<int, Dictionary<string, bool>> locks = new Dictionary<int, Dictionary<string, bool>>();

        private void Awake() {
            Instance = this;
        }

        public void RefreshBoardViews() {
            boardBordersController.Clear();
            boardBordersController.SetBorders();

            boardSquaresController.Clear();
            boardSquaresController.SetSquares();
        }

        public void InitBoard(LevelModel currentLevel) {
            UpdateLevelModel(currentLevel);
            // Multi-area levels start on the last area; `StartMultipleBoardAnimation` then walks
            // back toward area 1.
            activeBoardAreaIndex = currentLevel.boardAreas.Count - 1;

            boardCamera.transform.position = CalculateCameraPosition(activeBoardAreaIndex);
            StartCoroutine(InitBg());

            boardBordersController.SetBorders();
            boardSquaresController.SetSquares();
        }

        protected IEnumerator InitBg() {
            // Waits one frame so the background and masks are fitted after the camera set-up done
            // in `InitBoard` this frame.
            yield return null;
            backgroundFitter.FitBackgroundImage();
            boardAreaMaskController.InitMasks(false);
        }

        public void UpdateLevelModel(LevelModel currentLevel) {
            this.currentLevel = currentLevel;
        }

        public void NextBoardArea() {
            // Only moves when a later area exists and no move is already in progress.
            if (currentLevel.boardAreas.Count - 1 > activeBoardAreaIndex && boardMoveCoroutine == null) {
                boardMoveCoroutine = StartCoroutine(WaitAndMoveBoard());
            }
        }

        public void StartMultipleBoardAnimation(Action onComplete) {
            HintManager.Instance.DisableHints();
            StateManager.Instance.LockUserActions();
            PlayerControlManager.Instance.CancelSelection();
            ToggleColliders(false);

            // Tweening the camera to its own position for 1 second moves nothing and serves only
            // as a one-second delay before the area animation starts.
            boardCamera.transform.DOMove(boardCamera.transform.position, 1f).OnComplete(() => {
                MultipleBoardStartAnimation(() => {
                    boardAreaMaskController.PartiallyEnableMasks();
                    StateManager.Instance.UnlockUserActions();
                    HintManager.Instance.EnableHints();
                    ToggleColliders(true);
                    onComplete();
                });
            });
        }

        /// <summary>
        /// Input, hints and colliders stay off for the whole move. It waits 1 second, then polls
        /// every 0.25 s until no tracked animations remain. If the current area is not separated,
        /// it fires walls and obstacles and waits again before sliding to the next area. Once the
        /// slide completes, it restores input and runs `MatchManager.CheckAll` on the new area.
        /// </summary>
        private IEnumerator WaitAndMoveBoard() {
            HintManager.Instance.DisableHints();
            StateManager.Instance.LockUserActions();
            PlayerControlManager.Instance.CancelSelection();
            ToggleColliders(false);

            yield return new WaitForSeconds(1);
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0) {
                yield return new WaitForSeconds(0.25f);
            }

            if (!currentLevel.boardAreas[activeBoardAreaIndex].isSeparated) {
                WallManager.Instance.TriggerAllWalls();
                TriggerObstacles();
            }

            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0) {
                yield return new WaitForSeconds(0.25f);
            }

            activeBoardAreaIndex++;
            BoardMoveAnimation(activeBoardAreaIndex - 1, activeBoardAreaIndex, () => {
                boardAreaMaskController.InitMasks(true);
                StateManager.Instance.UnlockUserActions();
                HintManager.Instance.EnableHints();
                ToggleColliders(true);
                MatchManager.Instance.CheckAll();
                boardMoveCoroutine = null;
            });
        }

        /// <summary>
        /// Steps back one area per animation and recurses until the index reaches 1. With 3 areas,
        /// `InitBoard` sets index 2, and a single step 2→1 calls `completeCallback`. With 4 areas
        /// the steps are 3→2, then 2→1.
        /// </summary>
        private void MultipleBoardStartAnimation(Action completeCallback) {
            activeBoardAreaIndex--;
            BoardMoveAnimation(activeBoardAreaIndex + 1, activeBoardAreaIndex, () => {
                boardAreaMaskController.InitMasks(true);

                if (activeBoardAreaIndex == 1) {
                    completeCallback();
                }
                else {
                    MultipleBoardStartAnimation(completeCallback);
                }
            });
        }

        /// <summary>
        /// Moves `Match3Roots` by the difference of the two areas' start cells, so the new area
        /// lands where the old one was. For example, an old start of (0,0) and a new start of (0,9)
        /// give an offset of (0,-9). The move is relative and speed based, at 5 units per second
        /// with linear easing.
        /// </summary>
        private void BoardMoveAnimation(int oldIndex, int newIndex, Action callback) {
            var oldPos = currentLevel.boardAreas[oldIndex].startPosition;
            var newPos = currentLevel.boardAreas[newIndex].startPosition;

            var offsetCor = new Vector3(oldPos.col - newPos.col, oldPos.row - newPos.row);

            // All masks stay on while the board slides; the callers call `InitMasks(true)` once
            // the move has finished.
            boardAreaMaskController.EnableAllMasks();

            Match3Roots.transform.DOMove(offsetCor, 5).SetRelative().SetSpeedBased().SetEase(Ease.Linear).OnComplete(() => callback());
        }

        /// <summary>
        /// Visits only the active area's squares. Honey and garland obstacles are triggered once
        /// per durability point, so they are fully cleared. `Jam1` is triggered once, and other
        /// obstacle types are left alone.
        /// </summary>
        private void TriggerObstacles() {
            foreach (SquareModel sq in this) {
                if (!sq.HasObstacle()) {
                    continue;
                }

                var obs = ObstacleManager.Instance.GetPriorObstacle(sq);
                if (obs == null) {
                    continue;
                }

                if (ObstacleManager.Instance.IsHoney(obs.type) || ObstacleManager.Instance.IsGarland(obs.type)) {
                    for (int i = 0; i < obs.durability; i++) {
                        TriggerRouter.Trigger(sq.pos, TriggerSource.PowerUp, DropType.None);
                    }
                }
                else if (obs.type == ObstacleType.Jam1) {
                    TriggerRouter.Trigger(sq.pos, TriggerSource.PowerUp, DropType.None);
                }
            }
        }

        private void ToggleColliders(bool enable) {
            // Passing `true` also reaches colliders on inactive children, so objects that are
            // activated later are covered too.
            foreach (var collider in Match3Roots.GetComponentsInChildren<Collider>(true)) {
                collider.enabled = enable;
            }

            foreach (var collider2D in Match3Roots.GetComponentsInChildren<Collider2D>(true)) {
                collider2D.enabled = enable;
            }
        }

        /// <summary>
        /// Calculates the camera position for the given board area and sets the camera size.
        /// </summary>
        private Vector3 CalculateCameraPosition(int boardAreaIndex) {
            var start = currentLevel.boardAreas[boardAreaIndex].startPosition;
            var end = currentLevel.boardAreas[boardAreaIndex].endPosition;

            // Sizes are inclusive: a start column of 0 and an end column of 8 give a width of 9.
            var width = end.col - start.col + 1;
            var height = end.row - start.row + 1;

            var startPosition = (Vector3)SquarePositionToRealGlobalPosition(start);
            var endPosition = (Vector3)SquarePositionToRealGlobalPosition(end);

            var center = (endPosition + startPosition) / 2;

            var cameraMinSize = height;
            var cameraOffsetY = Vector3.zero;
            // A generator in the top row needs one extra row of view, and the camera is raised by
            // 0.25.
            var isGeneratorOffset = IsGeneratorOffsetExists(currentLevel, height);
            if (isGeneratorOffset) {
                cameraMinSize++;
                cameraOffsetY = new Vector3(0, 0.25f, 0);
            }

            // The view is at least 8 cells tall and wide, and 2.5 more horizontal units are kept
            // for UI. Example with h=9, w=9, aspect 1.778: vertical is 4.75 and horizontal is
            // 7.25. Since 4.75×1.778≈8.44 ≥ 7.25, `orthographicSize` becomes 4.75.
            float mustDisplayVertical = Mathf.Max(cameraMinSize, 8) / 2f + .25f;
            float mustDisplayHorizontal = Mathf.Max(width, 8) / 2f + .25f + 2.5f; // board pieces + ui elements (2.5)

            if (mustDisplayVertical * boardCamera.aspect >= mustDisplayHorizontal) {
                boardCamera.orthographicSize = mustDisplayVertical;
            }
            else {
                boardCamera.orthographicSize = mustDisplayHorizontal / boardCamera.aspect;
            }

            // The camera's current z is kept, so only x and y change.
            var cameraPosition = center + cameraOffset + cameraOffsetY + new Vector3(0, 0, boardCamera.transform.position.z);
            return cameraPosition;
        }

        private bool IsGeneratorOffsetExists(LevelModel level, int height) {
            // The check applies only to areas taller than 6. It looks for a spawn point with a
            // generator pattern at a row of at least `height`-1.
            if (height > 6) {
                return level.squares
                    .Values
                    .Any(sq => sq.isSpawnPoint
                            && sq.spawnPattern != null
                            && sq.spawnPattern.isGenerator
                            && sq.pos.row >= height - 1);
            }

            return false;
        }

        public bool IsMultipleBoard() {
            return currentLevel.boardAreas.Count > 1;
        }

        public void AnimateSquareView(SquarePosition pos) {
            if (ValidatePosition(pos) && GetSquare(pos).type != SquareType.None) {
                boardSquaresController.boardSquaresView.AnimateSquare(pos);
            }
        }

        public bool ValidatePosition(SquarePosition pos) {
            // When area 0 is active, any square with a non-negative board index is accepted;
            // otherwise only squares in the active area are.
            return pos.boardIndex == activeBoardAreaIndex ||
                   (pos.boardIndex >= 0 && activeBoardAreaIndex == 0);
        }

        public bool ValidatePosition(int col, int row) {
            // Unlike the overload above, this one first checks the grid bounds with
            // `SquarePosition.Contains` before building a position.
            return
                SquarePosition.Contains(col, row) &&
                (
                    (SquarePosition.New(col, row).boardIndex == activeBoardAreaIndex ||
                     (SquarePosition.New(col, row).boardIndex >= 0 && activeBoardAreaIndex == 0))
                );
        }

        public int GetBoardAreaIndexOf(SquarePosition pos) {
            return pos.boardIndex;
        }

        public SquareModel GetSquare(SquarePosition pos) {
            return pos.squareModel;
        }


        IEnumerator IEnumerable.GetEnumerator() {
            // With no level loaded, for example after `Clear`, enumeration yields nothing.
            if (currentLevel == null) {
                yield break;
            }

            foreach (var squareModel in currentLevel.squares.Values) {
                if (ValidatePosition(squareModel.pos)) {
                    yield return squareModel;
                }
            }
        }

        #region Position Calculations

        public Vector2 SquarePositionToRealLocalPosition(SquarePosition pos) {
            return SquarePositionToRealLocalPosition(pos.col, pos.row);
        }

        public Vector2 SquarePositionToRealLocalPosition(int col, int row) {
            // Integer division centres the grid. With width 9, columns 0..8 map to -4..4; with
            // width 8, columns 0..7 map to -4..3.
            return new Vector2(col - currentLevel.width / 2, row - currentLevel.height / 2);
        }

        public Vector2 SquarePositionToRealGlobalPosition(SquarePosition pos) {
            return SquarePositionToRealGlobalPosition(pos.col, pos.row);
        }

        public Vector2 SquarePositionToRealGlobalPosition(int col, int row) {
            // Same as the local version but offset by `Match3Roots`' world position, so results
            // follow the board while it slides.
            return new Vector2(Match3Roots.position.x + col - currentLevel.width / 2, Match3Roots.position.y + row - currentLevel.height / 2);
        }

        public SquarePosition RealPositionToSquarePosition(Vector2 pos) {
            // Inverse of the global conversion, rounding to the nearest cell. With width 9, a
            // local x of -4 gives -4+4.5-1=-0.5, which rounds up to column 0, and x=4 gives 7.5,
            // which rounds up to 8. With width 8, x=-4 gives -0.5, which maps to column 0.
            return SquarePosition.New(Mathf.CeilToInt(pos.x - Match3Roots.position.x + currentLevel.width / 2f - (currentLevel.width % 2 == 0 ? .5f : 1)),
                Mathf.CeilToInt(pos.y - Match3Roots.position.y + currentLevel.height / 2f - (currentLevel.height % 2 == 0 ? .5f : 1)));
        }

        #endregion


        public void LockSquare(SquarePosition pos, string label) {
            if (!locks.ContainsKey(pos.hash)) {
                locks.Add(pos.hash, new Dictionary<string, bool>());
            }

            // Locking again with the same label changes nothing; different labels stack.
            locks[pos.hash][label] = true;
        }

        public void LockSquares(List<SquarePosition> positions, string label) {
            foreach (var pos in positions) {
                LockSquare(pos, label);
            }
        }

        public void UnlockSquare(SquarePosition pos, string label) {
            if (locks.ContainsKey(pos.hash)) {
                // Unknown labels are ignored. Removing the last label deletes the entry, so
                // `IsLocked` returns false.
                if (locks[pos.hash].Remove(label)) {
                    if (locks[pos.hash].Values.Count == 0) {
                        locks.Remove(pos.hash);
                    }
                }
            }
        }

        public void UnlockSquares(List<SquarePosition> positions, string label) {
            foreach (var pos in positions) {
                UnlockSquare(pos, label);
            }
        }

        public bool IsLocked(SquarePosition pos) {
            return locks.ContainsKey(pos.hash);
        }

        /// <summary>
        /// Counts distinct labels, so the same label locked twice counts once.
        /// </summary>
        public int LockCount(SquarePosition pos) {
            if (locks.ContainsKey(pos.hash)) {
                return locks[pos.hash].Values.Count;
            }

            return 0;
        }

        /// <summary>
        /// Logs each square hash with its label, but the returned string lists only the labels, one
        /// per line.
        /// </summary>
        public string PrintLocks() {
            var locksStr = string.Empty;
            foreach (var loc in locks.Keys) {
                foreach (var desc in locks[loc].Keys) {
                    Debug.Log(loc + " - " + desc);
                    locksStr += desc + Environment.NewLine;
                }
            }

            return locksStr;
        }

        /// <summary>
        /// Resets the board to its unloaded state: index 0, cleared views, no locks, and each
        /// square's container detached before the level reference is dropped.
        /// </summary>
        public void Clear() {
            activeBoardAreaIndex = 0;

            boardBordersController.Clear();
            boardSquaresController.Clear();

            locks.Clear();

            if (currentLevel != null) {
                foreach (var sm in currentLevel.squares.Values) {
                    sm.container = null;
                }
            }

            currentLevel = null;
        }
    }
}
