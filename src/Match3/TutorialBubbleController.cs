/*
 * Controls the tutorial speech bubble: its text, its position, a single click callback on its
 * button, the continue icon, and a quick fade of its whole canvas group.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class TutorialBubbleController : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public Image image;
        public Text infoText;
        public Button button;
        public Image continueIcon;

        public void RegisterClick(Action onClick)
        {
            // Removing earlier listeners first means only the most recently registered callback
            // fires on a click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => { onClick(); });
        }

        public void SetText(string text)
        {
            infoText.text = text;
        }

        public void SetImage()
        {

        }

        public void EnableContinueIcon()
        {
            continueIcon.gameObject.SetActive(true);
        }

        public void SetPosition(SquarePosition position)
        {
            SetPosition(BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
        }

        /// <summary>
        /// The vector is used directly as a canvas anchored position, with z dropped and no
        /// world-to-screen conversion. The square overload passes a world position straight
        /// through.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            GetComponent<RectTransform>().anchoredPosition = position;
        }

        public void ShowBubble()
        {
            canvasGroup.DOKill();
            canvasGroup.DOFade(1f, 0.25f);
        }

        public void HideBubble()
        {
            canvasGroup.DOKill();
            canvasGroup.DOFade(0f, 0.25f);
        }

        public void Clear()
        {
            continueIcon.gameObject.SetActive(false);
            button.onClick.RemoveAllListeners();
            HideBubble();
        }
    }
}
