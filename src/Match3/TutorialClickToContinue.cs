/*
 * Shows a message-only tutorial step that the player dismisses through the bubble. Prepare stores
 * the fade, arrow and bubble controllers and the completion callback, and Start relies on them.
 * Start masks the listed squares, can point the arrow at the moves counter, fades the scene and
 * shows the bubble with localized text. Every board and booster action is refused and the board
 * event hooks do nothing. The only way forward is the bubble's button, which calls onComplete.
 */
using System;
using com.calnero.localization;

namespace Match3
{
    public class TutorialClickToContinue : ITutorial
    {
        private TutorialModel tutorialModel;
        private TutorialFadeController tutorialFadeController;
        private TutorialArrowController tutorialArrowController;
        private TutorialBubbleController tutorialBubbleController;
        private Action onComplete;

        public TutorialClickToContinue(TutorialModel tutorialModel)
        {
            this.tutorialModel = tutorialModel;
        }

        public void Prepare(TutorialFadeController tutorialFadeController, TutorialArrowController tutorialArrowController, TutorialBubbleController tutorialBubbleController, TutorialSwapHandController tutorialSwapHandController, TutorialDoubleClickHandController tutorialDoubleClickHandController, Action onComplete)
        {
            this.tutorialFadeController = tutorialFadeController;
            this.tutorialArrowController = tutorialArrowController;
            this.tutorialBubbleController = tutorialBubbleController;
            this.onComplete = onComplete;
        }

        public void Start()
        {
            // Copying into a set removes duplicate squares, so each square gets one mask item.
            var squarePositions = new System.Collections.Generic.HashSet<SquarePosition>();
            foreach (var squarePosition in tutorialModel.squarePositions)
            {
                squarePositions.Add(squarePosition);
            }
            tutorialFadeController.MaskBoard(squarePositions);

            if (tutorialModel.highlightMoves)
            {
                // The arrow sits slightly right of and above the moves area's world position and
                // is turned by -90 degrees.
                tutorialArrowController.SetPosition(tutorialFadeController.movesAreaRef.position + new UnityEngine.Vector3(0.2f, 0.1f));
                tutorialArrowController.SetRotation(-90f);
                tutorialArrowController.ShowArrow();
            }

            tutorialFadeController.ShowFade(tutorialModel.highlightMoves, tutorialModel.highlightTargets);

            tutorialBubbleController.SetText(LocalizationManager.Instance.GetLocalizedString(tutorialModel.bubbleTranslationKey));
            // The button, not a board action, ends this step, and RegisterClick replaces any
            // listener added before.
            tutorialBubbleController.RegisterClick(onComplete);
            tutorialBubbleController.SetPosition(tutorialModel.bubblePosition);
            // The continue icon stays visible until the bubble's Clear hides it.
            tutorialBubbleController.EnableContinueIcon();
            tutorialBubbleController.ShowBubble();
        }

        public void OnBoardSwapAction()
        {

        }

        public void OnBoardClickAction()
        {

        }

        public void OnBoardDoubleClickAction()
        {

        }

        public void OnHammerSelectionAction()
        {

        }

        public void OnRainbowHammerSelectionAction()
        {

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
            return false;
        }

        public bool IsBoosterSelectionAllowed()
        {
            return false;
        }
    }
}
