/*
 * Builds the level's tutorial steps into a queue, runs them one at a time and routes the board's
 * input checks and action reports to the running step. Init queues steps made by TutorialFactory,
 * StartTutorials starts the first, and each step's completion callback clears the views and starts
 * the next. The queue, currentTutorial and isRunning are the shared state, reset together by Clear
 * and by StartNext when the queue runs dry.
 */
using System.Collections.Generic;
using com.calnero.puzzlecafe;
using UnityEngine;
using Zenject;

namespace Match3
{
    /// <summary>
    /// Runs the level's tutorial steps one after another. While a level has steps left, only the
    /// actions the running step allows get through, and the board reports each action to it.
    /// </summary>
    public class Match3TutorialManager : MonoBehaviour
    {
        /// <summary>
        /// Handed to TutorialFactory for every step it builds.
        /// </summary>
        [Inject] private TutorialManager _tutorialManager;

        /// <summary>
        /// Set in Awake, so the last instance to wake is the one reached through it.
        /// </summary>
        public static Match3TutorialManager Instance;

        public TutorialFadeController tutorialFadeController;
        public TutorialArrowController tutorialArrowController;
        public TutorialBubbleController tutorialBubbleController;
        public TutorialSwapHandController tutorialSwapHandController;
        public TutorialDoubleClickHandController tutorialDoubleClickHandController;

        private Queue<ITutorial> tutorials = new Queue<ITutorial>();

        /// <summary>
        /// The running step; a NullTutorial, which allows everything, when none runs.
        /// </summary>
        private ITutorial currentTutorial = new NullTutorial();
        private bool isRunning;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Steps are appended to any already queued; only Clear empties the queue.
        /// </summary>
        public void Init(LevelModel level)
        {
            foreach (var tutorialModel in level.tutorials)
            {
                tutorials.Enqueue(TutorialFactory.Create(tutorialModel, _tutorialManager));
            }
        }

        /// <summary>
        /// True while a step runs or waits to run.
        /// </summary>
        public bool HasTutorial()
        {
            return isRunning || tutorials.Count > 0;
        }

        public void StartTutorials()
        {
            // Without this guard a second call would dequeue the next step and replace the running
            // one.
            if (!isRunning)
            {
                StartNext();
            }
        }

        /// <summary>
        /// Each step's completion clears what it showed and starts the next one; after the last
        /// step the board is free again.
        /// </summary>
        private void StartNext()
        {
            if (tutorials.Count == 0)
            {
                isRunning = false;
                currentTutorial = new NullTutorial();
                return;
            }

            var tutorial = tutorials.Dequeue();
            currentTutorial = tutorial;
            isRunning = true;

            // Every step gets the same five view controllers and a callback bound to itself.
            tutorial.Prepare(tutorialFadeController, tutorialArrowController, tutorialBubbleController,
                tutorialSwapHandController, tutorialDoubleClickHandController, () =>
                {
                    // A completion from a step that is no longer current is ignored, for example
                    // one arriving after Clear, or a repeated call once the next step has started.
                    if (currentTutorial == tutorial)
                    {
                        ClearViews();
                        StartNext();
                    }
                });
            // Prepare runs first, so the views and the completion callback are set before Start.
            tutorial.Start();
        }

        /// <summary>
        /// These checks always ask whichever step is current at the moment of the call.
        /// </summary>
        public bool IsClickActionAllowed(SquarePosition pos)
        {
            return currentTutorial.IsClickActionAllowed(pos);
        }

        public bool IsDoubleClickActionAllowed(SquarePosition pos)
        {
            return currentTutorial.IsDoubleClickActionAllowed(pos);
        }

        public bool IsSwapActionAllowed(SquarePosition from, SquarePosition to)
        {
            return currentTutorial.IsSwapActionAllowed(from, to);
        }

        public bool IsBoosterSelectionAllowed()
        {
            return currentTutorial.IsBoosterSelectionAllowed();
        }

        public void SendBoardClickAction()
        {
            currentTutorial.OnBoardClickAction();
        }

        public void SendBoardDoubleClickAction()
        {
            currentTutorial.OnBoardDoubleClickAction();
        }

        public void SendBoardSwapAction()
        {
            currentTutorial.OnBoardSwapAction();
        }

        public void SendHammerSelectionAction()
        {
            currentTutorial.OnHammerSelectionAction();
        }

        public void SendRainbowHammerSelectionAction()
        {
            currentTutorial.OnRainbowHammerSelectionAction();
        }

        /// <summary>
        /// After this, the dropped step's completion fails the identity check in StartNext and
        /// starts nothing.
        /// </summary>
        public void Clear()
        {
            tutorials.Clear();
            currentTutorial = new NullTutorial();
            isRunning = false;
            ClearViews();
        }

        /// <summary>
        /// Calls all five controllers, so each field must be assigned.
        /// </summary>
        private void ClearViews()
        {
            tutorialFadeController.Clear();
            tutorialArrowController.Clear();
            tutorialBubbleController.Clear();
            tutorialSwapHandController.Clear();
            tutorialDoubleClickHandController.Clear();
        }
    }
}
