/*
 * Tutorial step that teaches a single swap. Prepare stores the controllers and the completion
 * callback and must run first. Start masks the board to the model's squares, shows the fade, shows
 * a hand moving between the two model squares, and shows a localized bubble. While the step is
 * active, only the swap between those two squares is allowed, and only once. OnBoardSwapAction
 * hides everything, marks the step done and calls onComplete half a second later.
 */
using DG.Tweening;
using com.calnero.localization;
using UnityEngine;

namespace Match3
{
	public class TutorialSwap : ITutorial 
	{
		private TutorialModel tutorialModel;
		private TutorialFadeController tutorialFadeController;
		private TutorialBubbleController tutorialBubbleController;

		private TutorialSwapHandController	tutorialSwapHandController;
		private System.Action onComplete;
		private bool done;

		public TutorialSwap(TutorialModel tutorialModel)
		{
			this.tutorialModel = tutorialModel;
		}

		public void Prepare(
			TutorialFadeController tutorialFadeController,
			TutorialArrowController tutorialArrowController,
			TutorialBubbleController tutorialBubbleController,
			TutorialSwapHandController tutorialSwapHandController,
			TutorialDoubleClickHandController tutorialDoubleClickHandController,
			System.Action onComplete)
		{
			this.tutorialFadeController = tutorialFadeController;
			this.tutorialSwapHandController = tutorialSwapHandController;

			this.tutorialBubbleController = tutorialBubbleController;

			this.onComplete = onComplete;
		}

		public void Start()
		{
			// Copies the model's squares into a set, which drops duplicates, before masking.
			var positions = new System.Collections.Generic.HashSet<SquarePosition>();
			foreach (var squarePosition in this.tutorialModel.squarePositions)
				positions.Add(squarePosition);

			this.tutorialFadeController.MaskBoard(positions);
			this.tutorialFadeController.ShowFade(this.tutorialModel.highlightMoves, this.tutorialModel.highlightTargets);

			//Swap hand show
			this.tutorialSwapHandController.SetPosition(this.tutorialModel.secondaryPosition);
			// The hand starts on the secondary square and moves toward the primary one, rotated by
			// the model's arrow angle.
			this.tutorialSwapHandController.SetSwapToPosition(this.tutorialModel.primaryPosition);
			this.tutorialSwapHandController.SetRotation(this.tutorialModel.arrowAngle);
			this.tutorialSwapHandController.ShowSwapHand();

			//Bubble show
			BoardPosition bubblePos = tutorialModel.bubblePosition;
			// Relies on BoardPosition's explicit conversion to Vector3 to place the bubble.
			var pos = (Vector3)bubblePos;

			this.tutorialBubbleController.SetPosition(pos);

			this.tutorialBubbleController.SetText(LocalizationManager.Instance.GetLocalizedString(tutorialModel.bubbleTranslationKey));

			this.tutorialBubbleController.ShowBubble();
		}

		public void OnBoardSwapAction()
		{
			this.tutorialFadeController.HideFade();
			
			this.tutorialSwapHandController.HideSwapHand();
			this.tutorialBubbleController.HideBubble();
			
			// Set before the delay, so IsSwapActionAllowed refuses further swaps during the half
			// second before onComplete runs.
			this.done = true;

			// onComplete must already have been set by Prepare. It runs after a 0.5 s DOTween
			// interval.
			DOTween.Sequence().AppendInterval(0.5f).OnComplete(() => {
				this.onComplete.Invoke();
			});
		}

		public void OnBoardClickAction() { /* No need to do anything */ }

		public void OnBoardDoubleClickAction() { /* No need to do anything */ }

		public void OnHammerSelectionAction() { /* No need to do anything */ }

		public void OnRainbowHammerSelectionAction() { /* No need to do anything */ }

		/// <summary>
		/// Double clicks and booster selection are always refused during this step.
		/// </summary>
		public bool IsDoubleClickActionAllowed(SquarePosition position) { return false; }

		public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
		{
			// The check ignores order. With A as primary and B as secondary, or the reverse, it
			// passes; any other pair, or any swap after done is set, is refused.
			return (!done && (tutorialModel.primaryPosition.Equals(positionA)
						   && tutorialModel.secondaryPosition.Equals(positionB)
					   || tutorialModel.primaryPosition.Equals(positionB)
						   && tutorialModel.secondaryPosition.Equals(positionA)));
		}

		public bool IsClickActionAllowed(SquarePosition position)
		{
			// Clicks on either tutorial square stay allowed after done, because this check does
			// not read it.
			return tutorialModel.primaryPosition.Equals(position)
				|| tutorialModel.secondaryPosition.Equals(position);
		}

		public bool IsBoosterSelectionAllowed() { return false; }
	}
}
