/*
 * Shows a tutorial arrow by fading the image in and bobbing it 25 units down and back without end.
 * Hiding fades it out, and Clear only hides.
 */
using DG.Tweening;
using UnityEngine;
using RSG;
using UnityEngine.UI;

public class SkinSelectionTutorialArrowController : MonoBehaviour
{
    public Image image;

    public void ShowArrow()
    {
        // Stops any running fade so repeated show and hide calls don't fight each other.
        image.DOKill();
        image.DOFade(1f, 0.25f);
        // Resets to the origin before the relative tween, so each call bobs between 0 and -25
        // instead of drifting.
        image.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        image.GetComponent<RectTransform>().DOKill();
        image.GetComponent<RectTransform>().DOAnchorPosY(-25, 0.5f).SetRelative().SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    public void HideArrow()
    {
        // Kills only tweens on the image. The looping position tween, which targets the
        // RectTransform, keeps running while faded out.
        image.DOKill();
        image.DOFade(0f, 0.25f);
    }
    
    public void Clear()
    {
        HideArrow();
    }
}
