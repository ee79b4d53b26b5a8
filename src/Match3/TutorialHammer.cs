/*
 * Runs the two-phase hammer booster tutorial and skips it when the tutorial manager already lists
 * it as complete. Prepare stores the controllers and callback and opens the selection phase.
 * Start, if the tutorial is not yet recorded, records it and points the arrow at the hammer
 * button. Selecting the hammer moves to the board phase: the overlay is rebuilt around the listed
 * squares, the arrow and bubble show the target, and only a click on the primary square is
 * allowed. That click logs a metrics action and completes the tutorial.
 */
using System;
using com.calnero.localization;
using DG.Tweening;
using com.calnero.puzzlecafe;

namespace Match3
{
    public class TutorialHammer : ITutorial
    {
        private TutorialModel tutorialModel;
        private TutorialManager tutorialManager;
        private TutorialFadeController tutorialFadeController;
        private TutorialArrowController tutorialArrowController;
        private TutorialBubbleController tutorialBubbleController;
        private Action onComplete;
        /// <summary>
        /// This is true until Prepare runs, false during the selection phase, and true again once
        /// the hammer is chosen. It switches whether booster selection or board clicks are
        /// permitted.
        /// </summary>
        private bool hammerSelectionComplete = true;

        public TutorialHammer(TutorialModel tutorialModel, TutorialManager tutorialManager)
        {
            this.tutorialModel = tutorialModel;
            this.tutorialManager = tutorialManager;
        }

        public void Prepare(TutorialFadeController tutorialFadeController, TutorialArrowController tutorialArrowController, TutorialBubbleController tutorialBubbleController, TutorialSwapHandController tutorialSwapHandController, TutorialDoubleClickHandController tutorialDoubleClickHandController, Action onComplete)
        {
            this.tutorialFadeController = tutorialFadeController;
            this.tutorialArrowController = tutorialArrowController;
            this.tutorialBubbleController = tutorialBubbleController;
            this.onComplete = onComplete;
            this.hammerSelectionComplete = false;
        }

        public void Start()
        {
            if (tutorialManager.IsTutorialComplete(TutorialDataType.HammerTutorial))
            {
                onComplete();
                return;
            }
            
            // Completion is recorded as soon as the step begins, so a later Start goes straight to
            // onComplete even if this run never finished.
            tutorialManager.CompleteTutorial(TutorialDataType.HammerTutorial);
            
            tutorialFadeController.MaskHammer();
            tutorialFadeController.ShowFade(false, false);

            tutorialArrowController.SetPosition(tutorialFadeController.hudHammerTransform.position);
            tutorialArrowController.SetRotation(-45f);
            tutorialArrowController.ShowArrow();
        }

        public void OnHammerSelectionAction()
        {
            var squarePositions = new System.Collections.Generic.HashSet<SquarePosition>();
            foreach (var squarePosition in tutorialModel.squarePositions)
            {
                squarePositions.Add(squarePosition);
            }
            // Clear returns the hammer button to its HUD parent and removes earlier masks before
            // the board squares are masked. The ShowFade that follows cancels the fade-out that
            // Clear began on the overlay and on the chosen panel image.
            tutorialFadeController.Clear();
            tutorialFadeController.MaskBoard(squarePositions);

            tutorialFadeController.ShowFade(tutorialModel.highlightMoves, tutorialModel.highlightTargets);

            hammerSelectionComplete = true;

            // Float arrow coordinates are truncated to a square, so (3.6, 2.2) becomes (3, 2).
            // ShowArrow then restarts the arrow's fade and bob at the new spot.
            tutorialArrowController.SetPosition(SquarePosition.New((int)tutorialModel.arrowPosition.x, (int)tutorialModel.arrowPosition.y));
            tutorialArrowController.SetRotation(tutorialModel.arrowAngle);
            tutorialArrowController.ShowArrow();

            var bubblePos = tutorialModel.bubblePosition;
            tutorialBubbleController.SetPosition(bubblePos);
            tutorialBubbleController.SetText(LocalizationManager.Instance.GetLocalizedString(tutorialModel.bubbleTranslationKey));
            tutorialBubbleController.ShowBubble();
        }

        public bool IsBoosterSelectionAllowed()
        {
            return !hammerSelectionComplete;
        }

        public void OnBoardClickAction()
        {
            // The action code and value are passed to the log as given, and completion follows the
            // log call directly.
            FluxCore.SingletonComponent<LogManager>.Instance.logAction(100018, 4, MetricsManager.Instance.GenerateLogExtras());
            onComplete();
        }

        public bool IsDoubleClickActionAllowed(SquarePosition position)
        {
            return false;
        }

        public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
        {
            return false;
        }

        public bool IsClickActionAllowed(SquarePosition position)
        {
            return hammerSelectionComplete && tutorialModel.primaryPosition.Equals(position);
        }

        public void OnBoardSwapAction()
        {

        }

        public void OnBoardDoubleClickAction()
        {

        }

        public void OnRainbowHammerSelectionAction()
        {

        }
    }
}
