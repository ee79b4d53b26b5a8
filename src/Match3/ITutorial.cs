using System;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The On...Action methods are notifications with no result. The Is...Allowed methods return a
    /// bool for one proposed swap, click, double click or booster selection. The swap check takes
    /// both squares; click and double-click checks take one, and the booster check takes none.
    /// Prepare takes five UI controllers plus a completion callback, while Start takes nothing.
    /// </summary>
    public interface ITutorial
    {
        /// <summary>
        /// Prepare tutorial UIs
        /// </summary>
        /// <param name="tutorialFadeController">Fade controller</param>
        /// <param name="tutorialArrowController">Arrow controller</param>
        /// <param name="tutorialBubbleController">Dialog bubble controller</param>
        /// <param name="tutorialSwapHandController">Swap hand controller</param>
        /// <param name="tutorialDoubleClickHandController">Double click hand controller</param>
        /// <param name="onComplete">Completion callback</param>
        void Prepare(TutorialFadeController tutorialFadeController, TutorialArrowController tutorialArrowController,
            TutorialBubbleController tutorialBubbleController, TutorialSwapHandController tutorialSwapHandController,
            TutorialDoubleClickHandController tutorialDoubleClickHandController, Action onComplete);

        /// <summary>
        /// Start tutorial
        /// </summary>
        void Start();
        
        /// <summary>
        /// Called when a swap action is done on game board
        /// </summary>
        void OnBoardSwapAction();

        /// <summary>
        /// Called when a click action is done on game board
        /// </summary>
        void OnBoardClickAction();
        
        /// <summary>
        /// Called when a double click action is done on game board
        /// </summary>
        void OnBoardDoubleClickAction();
        
        /// <summary>
        /// Called when a hammer selection action is done
        /// </summary>
        void OnHammerSelectionAction();

        /// <summary>
        /// Called when a rainbow hammer selection action is done
        /// </summary>
        void OnRainbowHammerSelectionAction();
        
        /// <summary>
        /// Check if a double click action is allowed on a given position
        /// </summary>
        /// <param name="position">Given position to check</param>
        /// <returns>A double click is allowed or not</returns>
        bool IsDoubleClickActionAllowed(SquarePosition position);
        
        /// <summary>
        /// Check if a swap action is allowed between given positions
        /// </summary>
        /// <param name="positionA">First position to check</param>
        /// <param name="positionB">Second position to check</param>
        /// <returns>A swap is allowed or not</returns>
        bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB);
        
        /// <summary>
        /// Check if a click action is allowed on a given position
        /// </summary>
        /// <param name="position">Given position to check</param>
        /// <returns>A click is allowed or not</returns>
        bool IsClickActionAllowed(SquarePosition position);
        
        /// <summary>
        /// Check if a booster selection is allowed
        /// </summary>
        /// <returns>A booster selection is allowed or not</returns>
        bool IsBoosterSelectionAllowed();
    }
}
