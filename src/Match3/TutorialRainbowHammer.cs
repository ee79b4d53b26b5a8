/*
 * Runs the two-phase rainbow hammer booster tutorial and skips it when the tutorial manager
 * already lists it as complete. Prepare stores the controllers and callback and opens the
 * selection phase. Start, if the tutorial is not yet recorded, records it, lifts the rainbow
 * hammer button above the overlay and points the arrow at it. Choosing the rainbow hammer rebuilds
 * the overlay around the listed squares, moves the arrow, shows the bubble and allows only a click
 * on the primary square. That click logs a metrics action and calls onComplete.
 */
using System;
using com.calnero.localization;
using DG.Tweening;
using com.calnero.puzzlecafe;

namespace Match3
{
    public class TutorialRainbowHammer : ITutorial
    {
        private TutorialModel tutorialModel;
        private TutorialManager tutorialManager;
        private TutorialFadeController tutorialFadeController;
        private TutorialArrowController tutorialArrowController;
        private TutorialBubbleController tutorialBubbleController;
        private Action onComplete;
        /// <summary>
        /// This is true before Prepare, false while waiting for the rainbow hammer to be chosen,
        /// and true after. Booster selection is allowed only while it is false, and board clicks
        /// only while it is true.
        /// </summary>
        private bool hammerSelectionComplete = true;

        public TutorialRainbowHammer(TutorialModel tutorialModel, TutorialManager tutorialManager)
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
            if (tutorialManager.IsTutorialComplete(TutorialDataType.RainbowHammerTutorial))
            {
                onComplete();
                return;
            }
            
            // Recording happens before the player acts, so a repeated Start calls onComplete at
            // once even if this run was left unfinished.
            tutorialManager.CompleteTutorial(TutorialDataType.RainbowHammerTutorial);
            
            tutorialFadeController.MaskRainbowHammer();
            tutorialFadeController.ShowFade(false, false);

            tutorialArrowController.SetPosition(tutorialFadeController.hudRainbowHammerTransform.position);
            tutorialArrowController.SetRotation(-45f);
            tutorialArrowController.ShowArrow();
        }

        public void OnRainbowHammerSelectionAction()
        {
            var squarePositions = new System.Collections.Generic.HashSet<SquarePosition>();
            foreach (var squarePosition in tutorialModel.squarePositions)
            {
                squarePositions.Add(squarePosition);
            }
            // Clearing first puts the rainbow hammer button back and destroys old masks. ShowFade
            // then overrides the fade-out Clear started on the overlay and the chosen panel image.
            tutorialFadeController.Clear();
            tutorialFadeController.MaskBoard(squarePositions);

            tutorialFadeController.ShowFade(tutorialModel.highlightMoves, tutorialModel.highlightTargets);

            hammerSelectionComplete = true;

            // The casts truncate the float arrow position, for example (5.9, 1.3) to square (5,
            // 1).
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
            // This logs value 5 where the hammer step logs 4, then completes immediately after the
            // log call.
            FluxCore.SingletonComponent<LogManager>.Instance.logAction(100018, 5, MetricsManager.Instance.GenerateLogExtras());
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

        public void OnHammerSelectionAction()
        {

        }
    }
}
