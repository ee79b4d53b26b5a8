/*
 * Runs a tutorial step that asks the player to double-click one square. Prepare stores the fade,
 * bubble and double-click hand controllers and the completion callback. Start then masks the
 * listed squares, fades the scene, places the animated hand at the arrow position and shows the
 * localized bubble. Only a double click on the primary square is permitted, and only until the
 * first double click arrives. That event hides the overlays and calls onComplete half a second
 * later.
 */
using System;
using com.calnero.localization;
using DG.Tweening;

namespace Match3
{
    public class TutorialDoubleClick : ITutorial
    {
        private TutorialModel tutorialModel;
        private TutorialFadeController tutorialFadeController;
        private TutorialBubbleController tutorialBubbleController;
        private TutorialDoubleClickHandController tutorialDoubleClickHandController;
        private Action onComplete;
        /// <summary>
        /// Set by the first double click, so IsDoubleClickActionAllowed refuses any further double
        /// click during the closing delay.
        /// </summary>
        private bool done;

        public TutorialDoubleClick(TutorialModel tutorialModel)
        {
            this.tutorialModel = tutorialModel;
        }

        public void Prepare(TutorialFadeController tutorialFadeController, TutorialArrowController tutorialArrowController, TutorialBubbleController tutorialBubbleController, TutorialSwapHandController tutorialSwapHandController, TutorialDoubleClickHandController tutorialDoubleClickHandController, Action onComplete)
        {
            this.tutorialFadeController = tutorialFadeController;
            this.tutorialDoubleClickHandController = tutorialDoubleClickHandController;
            this.tutorialBubbleController = tutorialBubbleController;
            this.onComplete = onComplete;
        }

        public void Start()
        {
            var squarePositions = new System.Collections.Generic.HashSet<SquarePosition>();
            foreach (var squarePosition in tutorialModel.squarePositions)
            {
                squarePositions.Add(squarePosition);
            }
            tutorialFadeController.MaskBoard(squarePositions);

            tutorialFadeController.ShowFade(tutorialModel.highlightMoves, tutorialModel.highlightTargets);

            // The casts truncate the float arrow position toward zero. For example, (2.9, 4.0)
            // selects square (2, 4).
            tutorialDoubleClickHandController.SetPosition(SquarePosition.New((int)tutorialModel.arrowPosition.x, (int)tutorialModel.arrowPosition.y));
            tutorialDoubleClickHandController.SetRotation(tutorialModel.arrowAngle);
            tutorialDoubleClickHandController.ShowDoubleClickHand();

            var bubblePos = tutorialModel.bubblePosition;
            // The Vector2 bubble position widens to a Vector3 with z of 0 and is used as a canvas
            // position.
            tutorialBubbleController.SetPosition(bubblePos);
            tutorialBubbleController.SetText(LocalizationManager.Instance.GetLocalizedString(tutorialModel.bubbleTranslationKey));
            tutorialBubbleController.ShowBubble();
        }

        public void OnBoardDoubleClickAction()
        {
            done = true;

            tutorialFadeController.HideFade();
            tutorialDoubleClickHandController.HideDoubleClickHand();
            tutorialBubbleController.HideBubble();

            // The 0.5 second interval outlasts the 0.15 second overlay fade and the 0.25 second
            // bubble fade started above, so both finish before onComplete runs.
            DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
            {
                onComplete();
            });
        }

        public void OnBoardSwapAction()
        {

        }

        public void OnBoardClickAction()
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
            // Equality with the primary square decides the one permitted target.
            return !done && tutorialModel.primaryPosition.Equals(position);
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
