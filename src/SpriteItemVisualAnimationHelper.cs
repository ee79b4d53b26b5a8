/*
 * Plays a one-shot tip, appear or disappear animation on a SpriteItemVisual by wrapping its
 * sprites in a temporary animated child. Tip, Appear and Disappear each call AttachController,
 * play a named state on the returned Animator and return animPromise. AnimationCompleteEvent
 * undoes the wrapping, resolves that promise and destroys the helper. Each helper therefore serves
 * a single animation.
 */
using DG.Tweening;
using FluxCore;
using com.calnero.sounds;
using RSG;
using UnityEngine;

public class SpriteItemVisualAnimationHelper : MonoBehaviour
{
    private SpriteItemVisual siv;
    private Transform container;
    private Transform containerParent;
    private Animator animator;
    private SpriteColorSetter spriteColorSetter;
    private SpriteItemVisualAnimationComponent animationComponent;
    public Promise animPromise = new Promise();

    void Awake()
    {
        siv = gameObject.GetComponent<SpriteItemVisual>();
        // When there is no direct Container child, AttachController moves the individual sprite
        // renderers instead.
        container = this.transform.Find("Container");
    }

    private SpriteItemVisual GetSpriteItemVisual()
    {

        if (siv == null)
        {
            siv = GetComponent<SpriteItemVisual>();
        }

        return siv;
    }

    /// <summary>
    /// Resolves when a DOTween sequence holding only an interval of the given length completes; it
    /// is separate from animPromise.
    /// </summary>
    public IPromise WaitFor(float time)
    {
        var promise = new Promise();

        DOTween.Sequence()
            .AppendInterval(time)
            .OnComplete(() => { promise.Resolve(); });
            
        return promise;
    }

    private enum AnimType
    {
        Tip,
        Appear,
        Disappear
    }

    [ContextMenu("AnimationCompleteEvent")]
    public void AnimationCompleteEvent()
    {
        Destroy(animator);
        Destroy(spriteColorSetter);
        Destroy(animationComponent);

        if (container != null)
        {
            // The container's parent is the wrapper made in AttachController. The container
            // returns to its recorded parent and the wrapper is destroyed.
            var parent = container.parent;
            container.SetParent(containerParent);
            Destroy(parent.gameObject);
        }
        else
        {
            var siv = GetSpriteItemVisual();
            // Every renderer goes back under the first renderer's original parent, even if they
            // started under different parents.
            var parent = siv.SpriteRenderers[0].transform.parent;
            foreach (var spriteRenderer in siv.SpriteRenderers)
                spriteRenderer.transform.SetParent(containerParent);
            Destroy(parent.gameObject);
        }

        // Resolves before the helper removes itself, after the wrapper has been scheduled for
        // destruction.
        animPromise.Resolve();
        Destroy(this);
    }

    [ContextMenu("Tip")]
    public IPromise Tip()
    {
        Animator animator = AttachController(AnimType.Tip);
        animator.Play("TipAnimation");
         
        return animPromise;
    }

    [ContextMenu("Appear")]
    public IPromise Appear()
    {
        Animator animator = AttachController(AnimType.Appear);
        SingletonComponent<SoundManager>.Instance.PlaySound("7");
        animator.Play("AppearAnimation");

        return animPromise;
    }

    [ContextMenu("Disappear")]
    public IPromise Disappear()
    {
        Animator animator = AttachController(AnimType.Disappear);
        animator.Play("DisappearAnimation");

        return animPromise;
    }

    private Animator AttachController(AnimType animType)
    {
        if (container == null)
        {
            // Needs at least one sprite renderer. Its parent is recorded so AnimationCompleteEvent
            // can put all of them back there.
            var spriteRenderer = GetSpriteItemVisual().SpriteRenderers[0];
            containerParent = spriteRenderer.transform.parent;

            var childGameObject = new GameObject();
            childGameObject.transform.SetParent(transform);
            childGameObject.transform.localPosition = Vector3.zero;
            foreach (var other in GetSpriteItemVisual().SpriteRenderers)
                other.transform.SetParent(childGameObject.transform);

            animationComponent = childGameObject.gameObject.AddComponent<SpriteItemVisualAnimationComponent>();

            // Tip gets no SpriteColorSetter, which is also why the helper link below skips Tip.
            if (animType != AnimType.Tip)
                spriteColorSetter = childGameObject.gameObject.AddComponent<SpriteColorSetter>();

            animator = childGameObject.AddComponent<Animator>();
            // One Resources controller serves all three types; the callers pick its state by name.
            var controllerObject = Resources.Load("Animations/MapItemAnimations/itemAnimController");
            animator.runtimeAnimatorController = controllerObject as RuntimeAnimatorController;
        }
        else
        {
            containerParent = container.transform.parent;

            var childGameObject = new GameObject();
            childGameObject.transform.SetParent(transform);
            childGameObject.transform.localPosition = Vector3.zero;
            // Only the Container path rotates the wrapper; the sprite-renderer path leaves it
            // unrotated.
            childGameObject.transform.Rotate(new Vector3(30, -45, 0));
            container.transform.SetParent(childGameObject.transform);

            animationComponent = childGameObject.gameObject.AddComponent<SpriteItemVisualAnimationComponent>();

            if (animType != AnimType.Tip)
                spriteColorSetter = childGameObject.gameObject.AddComponent<SpriteColorSetter>();

            animator = childGameObject.AddComponent<Animator>();
            var controllerObject = Resources.Load("Animations/MapItemAnimations/itemAnimController");
            animator.runtimeAnimatorController = controllerObject as RuntimeAnimatorController;
        }

        if (animType != AnimType.Tip)
            spriteColorSetter.helper = this;

        animationComponent.helper = this;
        return animator;
    }
}
