/*
 * Shows the tooltip while the pointer is over this object and keeps it beside the mouse.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SoftMasking.Samples
{
    public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public RectTransform tooltip;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            tooltip.gameObject.SetActive(true);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            tooltip.gameObject.SetActive(false);
        }

        public void LateUpdate()
        {
            var localPoint = Vector2.zero;
            // The null camera suits a Screen Space Overlay canvas, and the parent's rect is used
            // because anchoredPosition is relative to that parent.
            if (tooltip.gameObject.activeInHierarchy
                && RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    tooltip.parent.GetComponent<RectTransform>(), Input.mousePosition, null, out localPoint))
            {
                // The offset moves the tooltip 10 right and 20 down so it stays off the cursor.
                tooltip.anchoredPosition = localPoint + new Vector2(10, -20);
            }
        }
    }
}
