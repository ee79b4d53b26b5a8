/*
 * Manages the dark tutorial overlay and what shows through it. A world sprite fades to half alpha
 * while one of three left-panel images fades with it. Sprite masks cut holes over chosen board
 * squares, and hammer HUD elements can be moved onto the tutorial canvas to stand out. Mask items
 * and moved elements stay until Clear, which puts the hammers back, destroys the masks and fades
 * everything out.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class TutorialFadeController : MonoBehaviour
    {
        public SpriteRenderer tutorialFade;
        public Canvas tutorialCanvas;
        public RectTransform movesAreaRef;
        public GameObject maskItemPrefab;
        public Sprite boardSquareMask;
        public Image leftPanelFullFade;
        public Image leftPanelMovesFade;
        public Image leftPanelTargetsFade;
        public RectTransform hudHammerOriginalParent;
        public RectTransform hudHammerTransform;
        public RectTransform hudRainbowHammerOriginalParent;
        public RectTransform hudRainbowHammerTransform;

        private List<GameObject> maskItems = new List<GameObject>();
        /// <summary>
        /// Shared target alpha and duration in seconds for every fade this controller starts.
        /// </summary>
        private float alpha = 0.5f;
        private float time = 0.15f;

        public void ShowFade(bool moveMask = false, bool targetMask = false)
        {
            tutorialFade.DOKill();
            tutorialFade.DOFade(alpha, time);

            // Only one panel image is shown. The moves variant wins over the targets variant, and
            // the full panel is used when neither flag is set.
            if (moveMask)
            {
                ShowImageFade(leftPanelMovesFade);
            }
            else if (targetMask)
            {
                ShowImageFade(leftPanelTargetsFade);
            }
            else
            {
                ShowImageFade(leftPanelFullFade);
            }
        }

        public void HideFade()
        {
            tutorialFade.DOKill();
            tutorialFade.DOFade(0f, time);

            HideImageFade(leftPanelFullFade);
            HideImageFade(leftPanelMovesFade);
            HideImageFade(leftPanelTargetsFade);
        }

        public void MaskBoard(HashSet<SquarePosition> positions)
        {
            // Masks build up across calls and are removed only by Clear.
            foreach (var position in positions)
            {
                AddMaskItem(boardSquareMask, position);
            }
        }

        public void MaskHammer()
        {
            hudHammerTransform.SetParent(tutorialCanvas.transform);
            // Becoming the first child puts the element before the canvas's other children in draw
            // order.
            hudHammerTransform.SetAsFirstSibling();
        }

        public void MaskRainbowHammer()
        {
            hudRainbowHammerTransform.SetParent(tutorialCanvas.transform);
            hudRainbowHammerTransform.SetAsFirstSibling();
        }

        public void AddMaskItem(Sprite sprite, SquarePosition position)
        {
            AddMaskItem(sprite, BoardManager.Instance.SquarePositionToRealGlobalPosition(position));
        }

        public void AddMaskItem(Sprite sprite, Vector3 position)
        {
            var maskItem = Instantiate(maskItemPrefab, position, Quaternion.identity, transform);
            var spriteMask = maskItem.GetComponent<SpriteMask>();
            spriteMask.sprite = sprite;
            maskItems.Add(maskItem);
        }

        private void ShowImageFade(Image image)
        {
            // Killing first also drops a pending hide, whose completion callback would otherwise
            // deactivate the image after it was shown again.
            image.DOKill();
            image.gameObject.SetActive(true);
            image.DOFade(alpha, time);
        }

        private void HideImageFade(Image image)
        {
            image.DOKill();
            // Inactive images are skipped, and an image is deactivated only after its fade to zero
            // completes.
            if (image.gameObject.activeSelf)
            {
                image.DOFade(0f, time).OnComplete(() => { image.gameObject.SetActive(false); });
            }
        }

        public void Clear()
        {
            hudHammerTransform.SetParent(hudHammerOriginalParent);
            hudRainbowHammerTransform.SetParent(hudRainbowHammerOriginalParent);

            foreach (var maskItem in maskItems)
            {
                Destroy(maskItem);
            }

            maskItems.Clear();
            HideFade();
        }
    }
}
