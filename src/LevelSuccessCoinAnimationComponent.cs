using com.calnero.managers.uiManager.abstractions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Level Complete ekranýndaki 
/// coin animasyonunda path yerine Animation clipleri ve 
/// tween kullanan kullanan script.
/// </summary>
public class LevelSuccessCoinAnimationComponent : MonoBehaviour
{
    public Animator animator;
    public RectTransform tweenTarget;
    public Image coinImage;
    public float duration = 1.25f;
    public Ease easeType = Ease.Linear;

    /// <summary>
    /// Plays the clip and moves the coin to the target's world position. The coin is hidden before
    /// onComplete is called, and onComplete must not be null.
    /// </summary>
    public void StartTween(System.Action onComplete)
    {
        animator.Play("Tween");
        coinImage.gameObject.SetActive(true);
        GetComponent<RectTransform>().DOMove(tweenTarget.position, duration).SetEase(easeType).OnComplete(() => { coinImage.gameObject.SetActive(false); onComplete(); });
    }
}
