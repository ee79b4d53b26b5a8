using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls the ScrollRect on this object so that an item of its content comes into view.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectEnsureVisible : MonoBehaviour
{
    /// <summary>
    /// Moves the content so the target sits in the middle of the viewport, or offset by index item
    /// sizes from it, as far as the content's edges allow.
    /// </summary>
    public void CenterOnItem(RectTransform target, int index = 0)
    {
        var scrollRect = GetComponent<ScrollRect>();
        var content = scrollRect.content;
        var viewport = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
        scrollRect.StopMovement();

        Vector2 targetCenter = viewport.InverseTransformPoint(target.TransformPoint(target.rect.center));
        Vector2 offset = viewport.rect.center - targetCenter - index * target.rect.size;
        Vector2 contentMin = viewport.InverseTransformPoint(content.TransformPoint(content.rect.min));
        Vector2 contentMax = viewport.InverseTransformPoint(content.TransformPoint(content.rect.max));
        Vector2 viewMin = viewport.rect.min;
        Vector2 viewMax = viewport.rect.max;

        var normalized = scrollRect.normalizedPosition;
        for (int axis = 0; axis < 2; axis++)
        {
            bool scrolls = axis == 0 ? scrollRect.horizontal : scrollRect.vertical;
            float overflow = (contentMax[axis] - contentMin[axis]) - (viewMax[axis] - viewMin[axis]);
            if (!scrolls || overflow <= 0f)
            {
                offset[axis] = 0f;
                continue;
            }

            // The content never leaves a gap inside the viewport.
            offset[axis] = Mathf.Clamp(offset[axis], viewMax[axis] - contentMax[axis], viewMin[axis] - contentMin[axis]);
            normalized[axis] = (viewMin[axis] - (contentMin[axis] + offset[axis])) / overflow;
        }

        content.anchoredPosition += offset;
        scrollRect.normalizedPosition = normalized;
    }
}
