/*
 * Places, rotates, shows and hides the animated double-click hand on the tutorial canvas.
 * Positioning uses the same screen-to-canvas scaling as the arrow, and showing restarts the hand's
 * animation from its beginning.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class TutorialDoubleClickHandController : MonoBehaviour
    {
        public RectTransform rectTransform;
        public Image image;
        public Image wave1;
        public Image wave2;
        public RectTransform tutorialCanvasRt;
        public Animator animator;

        private Sequence sequence;

        public void SetPosition(SquarePosition position)
        {
            SetPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
        }

        public void SetPosition(Vector3 position)
        {
            var screenPos = (Vector2)Camera.main.WorldToScreenPoint(position);
            var percentageX = tutorialCanvasRt.sizeDelta.x / Screen.width * screenPos.x;
            var percentageY = tutorialCanvasRt.sizeDelta.y / Screen.height * screenPos.y;
            rectTransform.anchoredPosition = new Vector2(percentageX, percentageY);
        }

        public void SetRotation(float angle)
        {
            // Resetting to identity first makes the angle absolute rather than added to the
            // previous rotation.
            transform.rotation = Quaternion.identity;
            transform.Rotate(0f, 0f, angle);
        }

        public void ShowDoubleClickHand()
        {
            image.gameObject.SetActive(true);
            wave1.gameObject.SetActive(true);
            wave2.gameObject.SetActive(true);
            // Layer -1 with normalized time 0 plays the named state from its start each time the
            // hand is shown.
            animator.Play("DoubleClickAnimation", -1, 0f);
        }

        public void HideDoubleClickHand()
        {
            // Only the objects are deactivated; the animator itself is left as it is.
            image.gameObject.SetActive(false);
            wave1.gameObject.SetActive(false);
            wave2.gameObject.SetActive(false);
        }

        public void Clear()
        {
            SetRotation(0f);
            HideDoubleClickHand();
        }
    }
}
