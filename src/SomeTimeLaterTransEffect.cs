/*
 * Plays a screen transition by resizing a mask and returns a promise that resolves when the
 * transition ends. Initialize stores the mode and durations and must come before StartSequence.
 * Hide shrinks the mask to nothing, then hides this object while a localized text tween runs in
 * the text container. Reveal grows the mask to full size, then destroys toDestroy. Two context
 * menu entries run each mode with 1.5-second durations.
 */
using UnityEngine;
using DG.Tweening;
using RSG;
using com.calnero.localization;

public class SomeTimeLaterTransEffect : MonoBehaviour
{
    public Transform mask;
    public Transform testFocusObject;
    public Transform textTweenContainer;
    public GameObject toDestroy;

    private Transform focusObject;
    private Mode mode;
    private float transitionDuration;
    private float textTweenDuration;
    
    public enum Mode
    {
        Hide,
        Reveal
    }

    /// <summary>
    /// Side length on both axes of the fully open mask; Hide starts from this size and Reveal ends
    /// at it.
    /// </summary>
    private const float maskMaxSize = 7500f;


    public void Initialize(Transform focus, Mode mode, float transitionDuration, float textTweenDuration)
    {
        focusObject = focus;
        this.mode = mode;
        this.transitionDuration = transitionDuration;
        this.textTweenDuration = textTweenDuration;
    }

    public IPromise StartSequence()
    {
        // Without Initialize, mode keeps its default value Hide and both durations are 0.
        if (mode == Mode.Hide)
        {
            return StartHideSequence();
        }
        else if(mode == Mode.Reveal)
        {
            return StartRevealSequence();
        }
        
        return Promise.Resolved();
    }

    void Start()
    {
       
    }

    private IPromise StartHideSequence()
    {
        Promise promise = new Promise();
        mask.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(maskMaxSize, maskMaxSize);
        mask.transform.GetComponent<RectTransform>().DOSizeDelta(Vector2.zero, transitionDuration).SetEase(Ease.InCubic).OnComplete(() =>
        {
            // This object is off while the text plays. It is turned back on in the text tween
            // callback, right after the promise resolves.
            gameObject.SetActive(false);
            textTweenContainer.gameObject.SetActive(true);

            // Each Hide call instantiates a new text tween prefab under the container, then resets
            // its scale and local position after parenting.
            var p = (GameObject.Instantiate(Resources.Load("Prefabs/Tween/SomeTimeLaterTween")) as GameObject);
            p.transform.SetParent(textTweenContainer);
            p.transform.localScale = new Vector3(1f, 1f, 1f);
            p.transform.localPosition = Vector3.zero;
            TextFadeInOutTweenComponent tween = p.GetComponent<TextFadeInOutTweenComponent>();
            tween.SetTween(LocalizationManager.Instance.GetLocalizedString("ui.tween.sometimelater"), textTweenDuration, () =>
            {
                promise.Resolve();
                gameObject.SetActive(true);
                textTweenContainer.gameObject.SetActive(false);

            });
        });

        return promise;
    }

    private IPromise StartRevealSequence()
    {
        Promise promise = new Promise();
        var maskRectTransform = mask.transform.GetComponent<RectTransform>();
        maskRectTransform.sizeDelta = new Vector2(0f, 0f);
        maskRectTransform.DOSizeDelta(new Vector2(maskMaxSize, maskMaxSize), transitionDuration).SetEase(Ease.InCubic).OnComplete(() =>
        {   
            // The promise resolves before toDestroy is destroyed.
            promise.Resolve();
            GameObject.Destroy(this.toDestroy);
        });

        return promise;
    }

    [ContextMenu("TestHide")]
    private void TestHide()
    {
        Initialize(testFocusObject, Mode.Hide, 1.5f, 1.5f);
        StartSequence();
    }

    [ContextMenu("TestReveal")]
    private void TestReveal()
    {
        Initialize(testFocusObject, Mode.Reveal, 1.5f, 1.5f);
        StartSequence();
    }

    /// <summary>
    /// Scales a sprite to a fraction of the orthographic camera's view. A fit value of 1 fills that
    /// axis, 2 fills half of it, and 0 leaves that axis at scale 1. For example, orthographic size
    /// 5 gives a view height of 10. On a 1920 by 1080 screen, the width is 10 / 1080 * 1920 ≈
    /// 17.78, so a 4-unit-wide sprite with fit 1 gets an x scale of about 4.44.
    /// </summary>
    private void ResizeSpriteToScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight)
    {
        SpriteRenderer sr = theSprite.GetComponent<SpriteRenderer>();

        theSprite.transform.localScale = new Vector3(1, 1, 1);

        float width = sr.sprite.bounds.size.x;
        float height = sr.sprite.bounds.size.y;

        float worldScreenHeight = (float)(theCamera.orthographicSize * 2.0);
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        if (fitToScreenWidth != 0)
        {
            Vector2 sc = new Vector2(worldScreenWidth / width / fitToScreenWidth, theSprite.transform.localScale.y);
            theSprite.transform.localScale = sc;
        }

        if (fitToScreenHeight != 0)
        {
            Vector2 sc = new Vector2(theSprite.transform.localScale.x, worldScreenHeight / height / fitToScreenHeight);
            theSprite.transform.localScale = sc;
        }
    }
}
