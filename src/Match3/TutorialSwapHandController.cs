/*
 * Drives the tutorial hand that demonstrates a swap. It converts board squares or world points
 * into anchored positions on the tutorial canvas, then loops a tween from the start point to the
 * target while the animator plays the swap animation. SetPosition and SetSwapToPosition must be
 * called before ShowSwapHand, and HideSwapHand kills the loop.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
	public class TutorialSwapHandController : MonoBehaviour 
	{
		public RectTransform rectTransform;
		public UnityEngine.UI.Image image;
		public RectTransform tutorialCanvasRt;
		public Animator animator;

		[Header("Tween parameters")]
		public Ease easeType = Ease.Linear;
		public float tweenTime = 0.5f;
		public float waitTime = 0.25f;

		private Sequence sequence;
		private Vector2 startPosition;
		private Vector2 targetPosition;

		public void SetPosition(SquarePosition position)
		{
			SetPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
		}

		public void SetPosition(Vector3 position)
		{
			Vector2 p = Camera.main.WorldToScreenPoint(position);
			// Scales screen pixels to canvas units, with the screen's bottom-left as the origin.
			// For example, a 1080-wide canvas on a 540-pixel-wide screen doubles x.
			float x = tutorialCanvasRt.sizeDelta.x / Screen.width * p.x;
			float y = tutorialCanvasRt.sizeDelta.y / Screen.height * p.y;
			startPosition.Set(x, y);
			rectTransform.anchoredPosition = startPosition;
		}

		public void SetSwapToPosition(SquarePosition position)
		{
			SetSwapToPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
		}

		public void SetSwapToPosition(Vector3 position)
		{
			Vector2 p = Camera.main.WorldToScreenPoint(position);
			float x = tutorialCanvasRt.sizeDelta.x / Screen.width * p.x;
			float y = tutorialCanvasRt.sizeDelta.y / Screen.height * p.y;
			// Only stores the target; nothing moves until ShowSwapHand.
			targetPosition.Set(x, y);
		}

		public void SetRotation(float angle)
		{
			// Resetting to identity first makes the angle absolute instead of adding it to the
			// previous rotation.
			transform.rotation = Quaternion.identity;
			transform.Rotate(0, 0, angle);
		}

		public void ShowSwapHand()
		{
			image.gameObject.SetActive(true);

			// Loops forever: each cycle moves to the target over tweenTime, waits waitTime, then
			// restarts from the start position.
			sequence = DOTween.Sequence()
				.Append(rectTransform.DOAnchorPos(targetPosition, tweenTime).SetEase(easeType))
				.AppendInterval(waitTime).SetLoops(-1, LoopType.Restart);
			animator.Play("SwapAnimation", -1, 0);
		}

		public void HideSwapHand()
		{
			// The null check covers hiding before the hand was ever shown, as Clear may do.
			if (sequence != null)
				sequence.Kill();

			image.gameObject.SetActive(false);
		}

		public void Clear()
		{
			SetRotation(0);
			HideSwapHand();
		}
	}
}
