/*
 * Places an arrow prefab just outside a target rect and bobs it further away and back with an
 * endless yoyo tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PointerArrow : MonoBehaviour
{
    public enum Direction {
        Up = 1,
        Down 
    };

    public Image image;

    private float startingY;
    private float targetY;

    private PointerArrow.Direction direction;
    private int distance;

    private const float duration = .5f;
    private const float buffDistance = 50f;

    private static PointerArrow prefab;
    private const string prefabPath = "Prefabs/MainUI/PointerArrow/PointerArrow";

    void Start()
    {
        bounce();
    }

    /// <summary>
    /// Runs from Start, after AddArrow has set targetY; each leg lasts 0.5 s with linear easing.
    /// </summary>
    private void bounce()
    {
        image.rectTransform.DOAnchorPosY(targetY, duration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    public static PointerArrow AddArrow(RectTransform target, Direction _direction, int _distance = 25)
    {
        if(prefab == null)
        {
            prefab = Resources.Load<PointerArrow>(prefabPath);
        }

        var arrow = Instantiate(prefab, target.transform);
        arrow.direction = _direction;
        // Down arrows sit 50 above the top edge and Up arrows 50 below the bottom; e.g. a rect
        // from y -40 to 40 with Down and distance 25 starts at 90 and bounces to 115.
        arrow.startingY = _direction == Direction.Down ? target.rect.yMax + buffDistance : target.rect.yMin - buffDistance;
        arrow.targetY = arrow.startingY + (_direction == Direction.Down ? _distance : -_distance);
        arrow.image.rectTransform.SetAnchoredPositionY(arrow.startingY);
        if(_direction == Direction.Up)
        {
            // Flips the image about x so an Up arrow points the other way.
            arrow.image.transform.Rotate(180,0,0);
        }
        return arrow;
    }
}
