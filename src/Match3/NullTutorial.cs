using System;

namespace Match3
{
    public class NullTutorial : ITutorial
    {
        /// <summary>
        /// None of the controllers or the callback are kept, so nothing can be shown or completed
        /// later.
        /// </summary>
        public void Prepare(TutorialFadeController tutorialFadeController, TutorialArrowController tutorialArrowController, TutorialBubbleController tutorialBubbleController, TutorialSwapHandController tutorialSwapHandController, TutorialDoubleClickHandController tutorialDoubleClickHandController, Action onComplete)
        {

        }

        public void Start()
        {

        }

        public bool IsDoubleClickActionAllowed(SquarePosition position)
        {
            return true;
        }

        public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
        {
            return true;
        }

        public bool IsClickActionAllowed(SquarePosition position)
        {
            return true;
        }

        public bool IsBoosterSelectionAllowed()
        {
            return true;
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
    }
}
