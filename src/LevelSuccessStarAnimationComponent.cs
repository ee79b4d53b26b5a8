/*
 * Plays the star's Tween animator state, shows its image and moves the object to the target's
 * world position over duration with the chosen ease. When the move ends, it hides the image and
 * then calls onComplete.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelSuccessStarAnimationComponent : MonoBehaviour
{
    public Animator animator;
    public RectTransform tweenTarget;
    public Image starImage;
    public float duration = 1.25f;
    public Ease easeType = Ease.Linear;

    public void StartTween(Action onComplete)
    {
        animator.Play("Tween");
        starImage.gameObject.SetActive(true);

        GetComponent<RectTransform>()
            .DOMove(tweenTarget.position, duration)
            .SetEase(easeType)
            .OnComplete(() =>
            {
                starImage.gameObject.SetActive(false);
                onComplete.Invoke();
            });
    }
}
