/*
 * Turns player input on the match-3 board into moves. A click selects a swappable square; if a
 * square is already selected and the new click is an orthogonal neighbour, both go to OnSwap
 * instead. A double click fires a power-up where it stands. OnSwap runs the same guard chain as
 * the click handlers, then plays a refused-swap bump, fires a power-up combo, or starts a swap
 * animation whose callback applies power-ups, matches or an undo and counts the move. A rainbow
 * swap stores a square and match template in fields that OnRainbowAnimationEnd later consumes to
 * create the matched power-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Utilities;
using System;
using MissionsDecomposing;

namespace Match3
{
    public class PlayerControlManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently awakened instance; the other managers used here are
        /// reached the same way, through their own Instance fields.
        /// </summary>
        public static PlayerControlManager Instance;

        /// <summary>
        /// Selection marker; in this class its GameObject is switched on and off together with
        /// isSelected, in ShowIndicator and HideIndicator.
        /// </summary>
        public Animator selectionIndicator;

        private bool isSelected;
        /// <summary>
        /// Meaningful only while isSelected is true; after a hide it keeps its old value but
        /// OnClick ignores it.
        /// </summary>
        private SquarePosition selectedPosition;
        private Coroutine selectionTimeoutCoroutine;
        /// <summary>
        /// Seconds a selection stays alive without a second click before SelectionTimeout hides it.
        /// </summary>
        private float timeout = 4.0f;

        /// <summary>
        /// Board square whose match accompanied a rainbow swap; written in the swap callback and
        /// read when the matched power-up is created after the rainbow animation.
        /// </summary>
        private SquarePosition rainbowCasePosition;
        /// <summary>
        /// Template paired with rainbowCasePosition; OnRainbowAnimationEnd resets it to null, so
        /// each stored template is used at most once.
        /// </summary>
        private FittedTemplate rainbowCaseTemplate;

        void Awake()
        {
            Instance = this;
            // The level starts with nothing selected, so the marker is hidden before the first
            // click.
            HideIndicator();
        }

        public void Init()
        {
            // Clears any selection still showing and stops its pending timeout.
            HideIndicator();
        }

        public void OnClick(SquarePosition pos)
        {
            // Each guard silently ignores the click: wrong debug action mode, input locked, no
            // moves left, targets already met, a hammer booster selected, or a position off the
            // board.
            if (DebugManager.Instance.actionMode != DebugActionMode.Swap)
                return;

            if (StateManager.Instance.IsUserActionsLocked())
                return;

            if (!LimitManager.Instance.CanMove())
                return;

            if (TargetManager.Instance.AreTargetsCompleteWithCommits())
                return;

            if (BoosterManager.Instance.IsHammerSelected() || BoosterManager.Instance.IsRainbowHammerSelected())
                return;

            if (!BoardManager.Instance.ValidatePosition(pos))
                return;            

            // With a selection active, a click on an orthogonal neighbour becomes a swap; any
            // other click falls through and is treated as a new selection attempt.
            if (isSelected)
            {
                if (SquarePosition.Contains(pos.col - selectedPosition.col, pos.row - selectedPosition.row))
                {
                    SquarePosition direction = SquarePosition.New(pos.col - selectedPosition.col, pos.row - selectedPosition.row);
                    // Only one step along a single axis counts, e.g. selected (3,4) and click
                    // (4,4) gives direction (1,0) and 1+0 = 1, while the diagonal (4,5) gives 1+1
                    // = 2 and falls through.
                    if (Mathf.Abs(direction.col) + Mathf.Abs(direction.row) == 1)
                    {
                        // Hiding first clears isSelected, so the selection is gone even if OnSwap
                        // then rejects the swap.
                        HideIndicator();
                        OnSwap(selectedPosition, direction);
                        return;
                    }
                }
            }

            // Without a tutorial any square may be selected; with one, only the squares it allows.
            bool tutorialCondition = !Match3TutorialManager.Instance.HasTutorial() || Match3TutorialManager.Instance.IsClickActionAllowed(pos);

            // A click on a non-swappable or tutorial-blocked square leaves an existing selection
            // and its timer untouched.
            if (BoardManager.Instance.GetSquare(pos).IsSwapable() && tutorialCondition)
            {
                ShowIndicator();

                // Restarting the timer gives each new selection the full timeout rather than what
                // was left of the previous one.
                CancelSelectionTimeoutCoroutine();
                selectionTimeoutCoroutine = StartCoroutine(SelectionTimeout());

                selectionIndicator.transform.position = BoardManager.Instance.SquarePositionToRealGlobalPosition(pos);

                selectedPosition = pos;
            }
        }

        public void CancelSelection()
        {
            HideIndicator();
        }



        /// <summary>
        /// Hides the selection after timeout seconds unless HideIndicator has stopped this
        /// coroutine first.
        /// </summary>
        IEnumerator SelectionTimeout()
        {
            yield return new WaitForSeconds(timeout);
            HideIndicator();
        }

        /// <summary>
        /// Called before every new timer and on every hide, so at most one tracked timeout runs at
        /// a time.
        /// </summary>
        void CancelSelectionTimeoutCoroutine()
        {
            if (selectionTimeoutCoroutine != null)
                StopCoroutine(selectionTimeoutCoroutine);
        }

        void ShowIndicator()
        {
            selectionIndicator.gameObject.SetActive(true);
            // Restarts the Show state at normalized time 0, and Update(0) evaluates it at once, so
            // reselecting replays the animation from its first frame.
            selectionIndicator.Play("Show", -1, 0f);
            selectionIndicator.Update(0);
            isSelected = true;
        }

        void HideIndicator()
        {
            // Also stops the timeout, so an old timer cannot hide a selection made after this
            // hide.
            selectionIndicator.gameObject.SetActive(false);
            isSelected = false;

            CancelSelectionTimeoutCoroutine();
        }

        /// <summary>
        /// Fires a power-up in place and spends a move; the guards match OnClick's, except that the
        /// tutorial check is applied directly and the debug mode is not checked.
        /// </summary>
        public void OnDoubleClick(SquarePosition pos)
        {
            if (StateManager.Instance.IsUserActionsLocked())
                return;

            if (!BoardManager.Instance.ValidatePosition(pos))
                return;

            if (!LimitManager.Instance.CanMove())
                return;

            if (TargetManager.Instance.AreTargetsCompleteWithCommits())
                return;

            if (BoosterManager.Instance.IsHammerSelected() || BoosterManager.Instance.IsRainbowHammerSelected())
                return;

            if (!Match3TutorialManager.Instance.IsDoubleClickActionAllowed(pos))
                return;
            
            if (PowerUpManager.Instance.IsPowerUp(pos))
            {
                // A power-up under an obstacle is not triggered by a double click; nothing happens
                // and no move is spent.
                if (!BoardManager.Instance.GetSquare(pos).HasObstacle())
                {
                    HideIndicator();
                    PowerUpManager.Instance.UsePowerUp(pos);
                    LimitManager.Instance.TriggerMove();
                    HintManager.Instance.Reset();

                    Match3TutorialManager.Instance.SendBoardDoubleClickAction();
                }
            }
        }

        /// <summary>
        /// Tries to swap basePos with basePos + directionPos. A refused swap either returns
        /// silently or plays a bump; an accepted one fires a power-up combo or animates a swap
        /// whose callback decides the outcome.
        /// </summary>
        public void OnSwap(SquarePosition basePos, SquarePosition directionPos)
        {
            if (DebugManager.Instance.actionMode != DebugActionMode.Swap)
                return;

            if (StateManager.Instance.IsUserActionsLocked())
                return;

            if (!LimitManager.Instance.CanMove())
                return;

            if (TargetManager.Instance.AreTargetsCompleteWithCommits())
                return;

            if (BoosterManager.Instance.IsHammerSelected() || BoosterManager.Instance.IsRainbowHammerSelected())
                return;

            SquarePosition currentPos = basePos;
            SquarePosition swapPos = currentPos + directionPos;

            if (!Match3TutorialManager.Instance.IsSwapActionAllowed(currentPos, swapPos))
                return;

            // A wall between the squares plays the refused-swap animation and spends no move.
            if (WallManager.Instance.IsWallBlockingBetween(currentPos, swapPos))
            {
                ContainerManager.Instance.SwapUnavailable(currentPos, swapPos, () =>
                {

                });
                return;
            }

            SquareModel currentSquare = BoardManager.Instance.GetSquare(currentPos);
            SquareModel swapSquare = BoardManager.Instance.GetSquare(swapPos);

            // An empty target square for which SearchTopSquare returns true drops the swap before
            // HideIndicator, so the selection stays.
            if (swapSquare.IsEmpty())
            {
                bool isTopatEmptyPos = GravityManager.Instance.SearchTopSquare(swapPos);
                if (isTopatEmptyPos)
                    return;
            }

            // From here on the selection is cleared whatever the outcome, including the cases
            // below that then do nothing.
            HideIndicator();

            // Both squares must be swappable, on the board, unlocked and stable under gravity; a
            // swappable square pushed toward a non-swappable one goes to the bump branch at the
            // end instead.
            if (currentSquare.IsSwapable() && swapSquare.IsSwapable() && BoardManager.Instance.ValidatePosition(currentPos) && BoardManager.Instance.ValidatePosition(swapPos))
            {
                if (!BoardManager.Instance.IsLocked(currentPos) && !BoardManager.Instance.IsLocked(swapPos) && GravityManager.Instance.IsStable(currentPos) && GravityManager.Instance.IsStable(swapPos))
                {
                    // Needs a real square type at the target and a container at the start square;
                    // otherwise the swap is dropped without feedback.
                    if (swapSquare.type != SquareType.None && ContainerManager.Instance.HasContainerAt(currentPos))
                    {
                        // Every path below unlocks input again: the double-rainbow combo at once,
                        // the other combos in their animation callback, and a plain swap right
                        // after the swap starts.
                        StateManager.Instance.LockUserActions();
                        // Drop types are read before any swap, so currentType is what started at
                        // currentPos and swapType what started at swapPos.
                        DropType currentType = currentSquare.HasDrop() ? currentSquare.container.drop.type : DropType.None;
                        DropType swapType = swapSquare.HasDrop() ? swapSquare.container.drop.type : DropType.None;
                        bool isCurrentPowerUp = PowerUpManager.Instance.IsPowerUp(currentPos);
                        bool isSwapPowerUp = PowerUpManager.Instance.IsPowerUp(swapPos);

                        // Two power-ups combine; a carpet under the start square is first copied
                        // to the target.
                        if (isCurrentPowerUp && isSwapPowerUp)
                        {
                            CreateCarpetForSwap(currentPos, swapPos);

                            // Two rainbows skip the swap animation; carpets are spread in both
                            // directions and the combo fires at once.
                            if (currentType == DropType.Rainbow && swapType == DropType.Rainbow)
                            {
                                CreateCarpetForSwap(swapPos, currentPos);

                                HintManager.Instance.Reset();
                                StateManager.Instance.UnlockUserActions();
                                PowerUpManager.Instance.UseCombo(currentPos, swapPos);
                                LimitManager.Instance.TriggerMove();

                                Match3TutorialManager.Instance.SendBoardSwapAction();
                            }
                            else
                            {
                                ContainerManager.Instance.SwapCombo(currentPos, swapPos, () =>
                                {
                                    HintManager.Instance.Reset();
                                    StateManager.Instance.UnlockUserActions();
                                    PowerUpManager.Instance.UseCombo(currentPos, swapPos);
                                    LimitManager.Instance.TriggerMove();

                                    Match3TutorialManager.Instance.SendBoardSwapAction();
                                });
                            }
                        }
                        else
                        {
                            // The callback below captures these locals by reference, and they are
                            // only assigned after the Swap call, so it reads the values computed
                            // further down as long as it runs after this setup.
                            bool isCurrentRainbow = false;
                            bool isSwapRainbow = false;
                            bool currentPosRainbowAllow = false;
                            bool swapPosRainbowAllow = false;

                            FittedTemplate currentPosMatchResult = null;
                            FittedTemplate swapPosMatchResult = null;
                            bool swapMatch = false;

                            ContainerManager.Instance.Swap(currentPos, swapPos, () =>
                            {
                                BoardManager.Instance.UnlockSquare(currentPos, currentPos.ToString() + "Swap");
                                BoardManager.Instance.UnlockSquare(swapPos, swapPos.ToString() + "Swap");

                                // Rainbow case: the rainbow that came from swapPos fires at
                                // currentPos with currentType, the drop it traded places with,
                                // when swapPos forms a match; that match is stored so its power-up
                                // can be made after the rainbow animation.
                                if (isCurrentRainbow && !isSwapPowerUp && currentPosRainbowAllow && swapPosMatchResult != null)
                                {
                                    PowerUpManager.Instance.UsePowerUp(currentPos, currentType, false);
                                    rainbowCasePosition = swapPos;
                                    rainbowCaseTemplate = swapPosMatchResult;
                                }
                                else if (isSwapRainbow && !isCurrentPowerUp && swapPosRainbowAllow && currentPosMatchResult != null)
                                {
                                    PowerUpManager.Instance.UsePowerUp(swapPos, swapType, false);
                                    rainbowCasePosition = currentPos;
                                    rainbowCaseTemplate = currentPosMatchResult;
                                }
                                else
                                {
                                    // A single allowed power-up fires, and its partner square gets
                                    // a gravity check; with no match on either side the swap is
                                    // played back, and each square then either matches locally or
                                    // gets a gravity check.
                                    if (isCurrentPowerUp && currentPosRainbowAllow)
                                    {
                                        PowerUpManager.Instance.UsePowerUp(currentPos, currentType, false);
                                        GravityManager.Instance.CheckSquareGravity(swapPos);
                                    }
                                    else if (isSwapPowerUp && swapPosRainbowAllow)
                                    {
                                        PowerUpManager.Instance.UsePowerUp(swapPos, swapType, false);
                                        GravityManager.Instance.CheckSquareGravity(currentPos);
                                    }
                                    else if (!swapMatch)
                                    {
                                        ContainerManager.Instance.UndoSwap(swapPos, currentPos, () =>
                                        {
                                            if (!MatchManager.Instance.CheckLocalMatch(swapPos))
                                            {
                                                GravityManager.Instance.CheckSquareGravity(swapPos);
                                            }
                                            if (!MatchManager.Instance.CheckLocalMatch(currentPos))
                                            {
                                                GravityManager.Instance.CheckSquareGravity(currentPos);
                                            }
                                        });    
                                    }

                                    // Matches are applied lower row index first, so for a vertical
                                    // swap the order does not depend on which square was dragged;
                                    // for equal rows swapPos goes first. After an undo both
                                    // results are null and nothing is applied.
                                    if (currentPos.row < swapPos.row)
                                    {
                                        if (currentPosMatchResult != null)
                                        {
                                            MatchManager.Instance.ApplyMatch(currentPos, currentPosMatchResult);
                                        }
                                        if (swapPosMatchResult != null)
                                        {
                                            MatchManager.Instance.ApplyMatch(swapPos, swapPosMatchResult);
                                        }
                                    }
                                    else
                                    {
                                        if (swapPosMatchResult != null)
                                        {
                                            MatchManager.Instance.ApplyMatch(swapPos, swapPosMatchResult);
                                        }
                                        if (currentPosMatchResult != null)
                                        {
                                            MatchManager.Instance.ApplyMatch(currentPos, currentPosMatchResult);
                                        }
                                    }
                                }

                                // Only a swap that matched or fired an allowed power-up spends a
                                // move and notifies the tutorial; an undone swap costs nothing. A
                                // square with neither a match nor a power-up still gets its own
                                // gravity check.
                                if (swapMatch || (isCurrentPowerUp && currentPosRainbowAllow) || (isSwapPowerUp && swapPosRainbowAllow))
                                {
                                    GravityManager.Instance.CheckExitPoint(currentPos);
                                    GravityManager.Instance.CheckExitPoint(swapPos);

                                    if (currentPosMatchResult == null && !isCurrentPowerUp)
                                        GravityManager.Instance.CheckSquareGravity(currentPos);

                                    if (swapPosMatchResult == null && !isSwapPowerUp)
                                        GravityManager.Instance.CheckSquareGravity(swapPos);


                                    LimitManager.Instance.TriggerMove();

                                    Match3TutorialManager.Instance.SendBoardSwapAction();
                                }
                            });

                            // Input is unlocked right after the swap starts, while both squares
                            // stay protected by the LockSquare calls at the end until the callback
                            // unlocks them.
                            HintManager.Instance.Reset();
                            StateManager.Instance.UnlockUserActions();

                            // Read after the Swap call; the rainbow flags cross over,
                            // isCurrentRainbow using swapType, because each describes the drop
                            // that came from the other square.
                            isCurrentPowerUp = PowerUpManager.Instance.IsPowerUp(currentPos);
                            isSwapPowerUp = PowerUpManager.Instance.IsPowerUp(swapPos);
                            isCurrentRainbow = swapType == DropType.Rainbow;
                            isSwapRainbow = currentType == DropType.Rainbow;

                            // currentPosRainbowAllow is false only when the drop from swapPos is a
                            // rainbow and either swapSquare's prior obstacle or its drop disallows
                            // rainbow selection; swapPosRainbowAllow mirrors this with currentType
                            // and currentSquare.
                            currentPosRainbowAllow = swapType != DropType.Rainbow ||
                                ((!swapSquare.HasObstacle() || ObstacleManager.Instance.GetPriorObstacle(swapSquare.pos).allowRainbowSelection) &&
                                (!swapSquare.HasDrop() || swapSquare.container.drop.allowRainbowSelection));
                            swapPosRainbowAllow = currentType != DropType.Rainbow ||
                                ((!currentSquare.HasObstacle() || ObstacleManager.Instance.GetPriorObstacle(currentSquare.pos).allowRainbowSelection) &&
                                (!currentSquare.HasDrop() || currentSquare.container.drop.allowRainbowSelection));

                            // Power-up positions get no template, so they never count as a match
                            // here.
                            if (!isCurrentPowerUp)
                            {
                                currentPosMatchResult = MatchManager.Instance.FindFittedTemplate(currentPos);
                            }

                            if (!isSwapPowerUp)
                            {
                                swapPosMatchResult = MatchManager.Instance.FindFittedTemplate(swapPos);
                            }

                            swapMatch = currentPosMatchResult != null || swapPosMatchResult != null;


                            // Carpets are spread now, before the swap animation ends, with the
                            // cases checked in the same order the callback uses.
                            if (isCurrentRainbow && !isSwapPowerUp && currentPosRainbowAllow && swapPosMatchResult != null)
                            {
                                CreateCarpetForSwap(currentPos, swapPos);
                            }
                            else if (isSwapRainbow && !isCurrentPowerUp && swapPosRainbowAllow && currentPosMatchResult != null)
                            {
                                CreateCarpetForSwap(swapPos, currentPos);
                            }
                            else if (isCurrentPowerUp && currentPosRainbowAllow)
                            {
                                CreateCarpetForSwap(swapPos, currentPos);
                            }
                            else if (isSwapPowerUp && swapPosRainbowAllow)
                            {
                                CreateCarpetForSwap(currentPos, swapPos);
                            }

                            // Each key joins the position with "Swap", so these locks are released
                            // only by the UnlockSquare calls with the same keys in the callback.
                            BoardManager.Instance.LockSquare(currentPos, currentPos.ToString() + "Swap");
                            BoardManager.Instance.LockSquare(swapPos, swapPos.ToString() + "Swap");
                        }
                    }
                }
            }
            else if (currentSquare.IsSwapable() && !swapSquare.IsSwapable() && !BoardManager.Instance.IsLocked(currentPos))
            {
                // A swappable, unlocked square pushed toward a non-swappable one plays only the
                // refused-swap animation.
                ContainerManager.Instance.SwapUnavailable(currentPos, swapPos, () =>
                {

                });
            }
        }

        /// <summary>
        /// Only a stored template that yields a power-up schedules its creation; the template is
        /// cleared either way, so a repeated call does nothing.
        /// </summary>
        public void OnRainbowAnimationEnd()
        {
            if (rainbowCaseTemplate != null && rainbowCaseTemplate.template.powerUp != DropType.None)
            {
                StartCoroutine(WaitAndCreatePowerup(rainbowCasePosition, rainbowCaseTemplate));
            }
            rainbowCaseTemplate = null;
        }

        IEnumerator WaitAndCreatePowerup(SquarePosition position, FittedTemplate fittedTemplate)
        {
            // Uses its own lock key, separate from the swap keys, to hold the square during the
            // delay before the power-up appears.
            BoardManager.Instance.LockSquare(position, "RainbowCaseSwapCreate");

            yield return new WaitForSeconds(0.275f);

            BoardManager.Instance.UnlockSquare(position, "RainbowCaseSwapCreate");
            DropManager.Instance.CreatePowerUp(rainbowCasePosition, fittedTemplate.template.powerUp, true, () =>
            {
                GravityManager.Instance.CheckSquareGravity(position);
            }, () =>
            {

            });

            foreach (var pos in fittedTemplate.template.positions)
            {
                // Shifts each template cell so the template's offsetPosition lines up with
                // position, which gives the board square to animate.
                SquarePosition squarePos = position + pos - fittedTemplate.offsetPosition;
                BoardManager.Instance.AnimateSquareView(squarePos);
            }
        }

        /// <summary>
        /// Copies a carpet to position only when sourcePosition already has one; otherwise nothing
        /// changes.
        /// </summary>
        public void CreateCarpetForSwap(SquarePosition sourcePosition, SquarePosition position)
        {
            if (CarpetManager.Instance.HasCarpet(sourcePosition))
            {
                CarpetManager.Instance.CrateCarpetImmediate(position);
            }
        }

        public void Clear()
        {
        }
    }
}
