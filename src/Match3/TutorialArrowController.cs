/*
 * Drives the tutorial pointer arrow on the overlay canvas. It converts board squares or world
 * points to canvas coordinates, sets an absolute rotation, and fades and bobs the arrow image with
 * DOTween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class TutorialArrowController : MonoBehaviour
    {
        public Image image;
        public RectTransform tutorialCanvasRt;

        public void SetPosition(SquarePosition position)
        {
            SetPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
        }

        public void SetPosition(Vector3 position)
        {
            var screenPos = (Vector2)Camera.main.WorldToScreenPoint(position);
            // Scales screen pixels to canvas units. For example, a 1080-wide canvas on a 540-pixel
            // screen turns screen x 270 into 540.
            var percentageX = tutorialCanvasRt.sizeDelta.x / Screen.width * screenPos.x;
            var percentageY = tutorialCanvasRt.sizeDelta.y / Screen.height * screenPos.y;
            GetComponent<RectTransform>().anchoredPosition = new Vector2(percentageX, percentageY);
        }

        public void SetRotation(float angle)
        {
            transform.rotation = Quaternion.identity;
            transform.Rotate(0f, 0f, angle);
        }

        public void ShowArrow()
        {
            image.DOKill();
            image.DOFade(1f, 0.25f);

            // The image and its RectTransform are separate tween targets, so each is killed on its
            // own. Resetting to zero first keeps the relative bob from drifting on repeated calls.
            image.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            image.GetComponent<RectTransform>().DOKill();
            image.GetComponent<RectTransform>().DOAnchorPosY(-25f, 0.5f).SetEase(Ease.Linear).SetRelative().SetLoops(-1, LoopType.Yoyo);
        }

        public void HideArrow()
        {
            image.DOKill();
            image.DOFade(0f, 0.25f);
        }

        public void Clear()
        {
            SetRotation(0f);
            image.DOKill();
            image.color = new Color(1f, 1f, 1f, 0f);
        }
    }
}
