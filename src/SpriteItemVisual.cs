/*
 * Sprite-based visual for a map item. PreProcess scans the children for sprite renderers, dish
 * locators, colliders and a locator group. At runtime, Start loads each renderer's sprite from the
 * map atlas group, and OnDestroy releases those references. Visibility changes toggle the
 * colliders and locator group and fade the renderers, returning a promise that resolves when the
 * first fade ends. Appear and Disappear hand the timing to an added animation helper, delayed by
 * the given index. Animation prepare and complete move the dish locators under the interaction
 * object and then back to their recorded parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using RSG;
using UnityEngine;
using Zenject;

public class SpriteItemVisual : ItemVisualBase
{
    [Inject] private AtlasManager _atlasManager;

    /// <summary>
    /// Path i is loaded into renderer i, so one path is needed per renderer; when the list is
    /// empty, no sprites are loaded or released.
    /// </summary>
    public List<string> SpritePaths = new List<string> { };

    [SerializeField] private List<SpriteRenderer> _spriteRenderers = new List<SpriteRenderer>();
    public List<SpriteRenderer> SpriteRenderers { get { return _spriteRenderers; } }
    
    [SerializeField] private List<ItemDishLocator> _dishLocators = new List<ItemDishLocator>();
    /// <summary>
    /// Parallel to _dishLocators: entry i is the original parent of locator i, used to restore it
    /// in OnAnimationComplete.
    /// </summary>
    [SerializeField] private List<Transform> _dishLocatorParents = new List<Transform>();

    /// <summary>
    /// Makes OnAnimationPrepare report an animation already under way instead of reparenting twice.
    /// </summary>
    bool _isAnimating = false;

    private void Start()
    {
        LoadAsset();
    }

    private void OnDestroy()
    {
        UnloadAssets();
    }

    private void LoadAsset()
    {
        if (SpritePaths.Count > 0)
        {
            int i = 0;
            foreach (var renderer in _spriteRenderers)
            {
                _atlasManager.SetSprite(renderer, new AtlasManager.SpritePath()
                {
                    atlasGroup = "MapAtlases",
                    spritePath = SpritePaths[i]
                });
                i++;
            }
        }
    }

    /// <summary>
    /// Releases only under the same condition LoadAsset used to set the sprites.
    /// </summary>
    private void UnloadAssets()
    {
        if (SpritePaths.Count > 0)
        {
            foreach (var renderer in _spriteRenderers)
            {
                _atlasManager.ReleaseReference(renderer);
            }
        }
    }

    /// <summary>
    /// Any state other than these two resolves at once without changing anything.
    /// </summary>
    public override IPromise SetVisualState(MapItemVisualStates visualState, bool instant)
    {
        switch (visualState)
        {
            case MapItemVisualStates.Invisible:
                return SetInvisible(instant);

            case MapItemVisualStates.Visible:
                return SetVisible(instant);
        }
        return Promise.Resolved();
    }

    /// <summary>
    /// Alpha is zeroed first, so the sprites stay hidden until the helper runs Appear after (index
    /// + 1) * 0.1 s; for example, index 2 waits 0.3 s.
    /// </summary>
    public override IPromise Appear(float index)
    {
        SetAllRenderersAlpha(0);
        var animHelper = gameObject.AddComponent<SpriteItemVisualAnimationHelper>();
        animHelper.WaitFor((index + 1) * 0.1f).Then(() => { animHelper.Appear(); });
        return animHelper.animPromise;
    }

    /// <summary>
    /// Waits (index + 1) * 0.15 s, so index 0 waits 0.15 s; after the disappear animation, the
    /// whole object is deactivated.
    /// </summary>
    public override IPromise Disappear(float index)
    {
        var animHelper = gameObject.AddComponent<SpriteItemVisualAnimationHelper>();
        animHelper.WaitFor((index + 1) * 0.15f).Then(() =>
        {
            animHelper.Disappear().Then(() =>
            {
                gameObject.SetActive(false);
            });
        });
        return animHelper.animPromise;
    }

    void SetAllRenderersAlpha(float value)
    {
        foreach (var renderer in _spriteRenderers)
        {
            SetAlpha(renderer, value);
        }
    }

    /// <summary>
    /// Colliders and locators come back first. A non-instant show fades each renderer from 0 to 1
    /// over 0.5 s. The first fade to complete resolves the promise, and the state check stops later
    /// completions from resolving it again.
    /// </summary>
    IPromise SetVisible(bool instant)
    {
        var animPromise = new Promise();
        SetBoxCollidersState(true);
        SetMapLocatorGroupState(true);

        if (_spriteRenderers.Count > 0)
        {
            if (instant)
            {
                foreach (var sr in _spriteRenderers)
                {
                    sr.gameObject.SetActive(true);
                }
                animPromise.Resolve();
            }
            else
            {
                foreach (var sr in _spriteRenderers)
                {
                    sr.gameObject.SetActive(true);
                    SetAlpha(sr, 0);
                    sr.DOFade(1.0f, 0.5f).OnComplete(() =>
                    {
                        if (animPromise.CurState != PromiseState.Resolved)
                        {
                            animPromise.Resolve();
                        }
                    });
                }
            }
        }
        else
        {
            animPromise.Resolve();
        }

        return animPromise;
    }

    /// <summary>
    /// Each renderer fades out over a random 0.1 to 0.6 s, so they vanish at staggered times. Each
    /// is then deactivated and reset to full alpha, so a later instant show is opaque. The promise
    /// resolves with the shortest fade.
    /// </summary>
    IPromise SetInvisible(bool instant)
    {
        var animPromise = new Promise();
        SetBoxCollidersState(false);
        SetMapLocatorGroupState(false);

        if (instant)
        {
            foreach (var sr in _spriteRenderers)
            {
                sr.gameObject.SetActive(false);
            }
            animPromise.Resolve();
        }
        else
        {
            // An empty list starts no fades whose completion could resolve the promise, so it is
            // resolved here.
            if (_spriteRenderers.Count == 0)
            {
                animPromise.Resolve();
            }
            foreach (var sr in _spriteRenderers)
            {
                sr.DOFade(0f, UnityEngine.Random.Range(0.1f, 0.6f)).OnComplete(() =>
                {
                    sr.gameObject.SetActive(false);
                    SetAlpha(sr, 1);
                    if (animPromise.CurState != PromiseState.Resolved)
                    {
                        animPromise.Resolve();
                    }
                });
            }
        }
        return animPromise;
    }

    void SetAlpha(SpriteRenderer renderer, float value)
    {
        Color color = renderer.color;
        color.a = value;
        renderer.color = color;
    }

    void SetBoxCollidersState(bool isEnabled)
    {
        foreach (var col in VisualColliders)
        {
            col.gameObject.SetActive(isEnabled);
        }
    }

    void SetMapLocatorGroupState(bool isEnabled)
    {
        if (LocatorGroup != null)
        {
            LocatorGroup.SetVisible(isEnabled);
            LocatorGroup.gameObject.SetActive(isEnabled);
        }
    }

    // Animation Functions

    public override void EnterSelectionMode()
    {
    }

    public override void ExitSelectionMode()
    {
        DOTween.Kill(_spriteRenderers, false);
    }

    /// <summary>
    /// Returns true when an animation is already running. Otherwise it marks one as running and
    /// reparents the dish locators under InteractionGameObject, keeping their world positions, so
    /// they move with it.
    /// </summary>
    public override bool OnAnimationPrepare()
    {
        if (_isAnimating) return true;
        _isAnimating = true;

        foreach (var dishLocator in _dishLocators)
        {
            dishLocator.transform.SetParent(InteractionGameObject.transform, true);
        }
        return false;
    }

    /// <summary>
    /// Uses the parallel parent list, so both lists must keep matching order and length.
    /// </summary>
    public override void OnAnimationComplete()
    {
        for (int i = 0; i < _dishLocators.Count; i++)
        {
            _dishLocators[i].transform.SetParent(_dishLocatorParents[i]);
        }
        _isAnimating = false;
    }

    // Pre-process
    public override void PreProcess()
    {
        // A child named "Container", when present, becomes the interaction object, and its
        // position is recorded as the original position.
        Transform containerTransform = gameObject.transform.Find("Container");
        InteractionGameObject = containerTransform != null ? containerTransform.gameObject : gameObject;
        OriginalPosition = InteractionGameObject.transform.position;
        PreProcessRenderers();
        PreProcessInteraction();
    }

    void PreProcessRenderers()
    {
        // Includes inactive children. Inactive renderer objects are destroyed at once. Active
        // renderers with a sprite join the renderer list, and ones carrying a dish locator become
        // locators even without a sprite.
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer renderer in renderers)
        {
            if (renderer == null) continue;
            if (renderer.gameObject.activeSelf)
            {
                if (renderer.sprite != null || renderer.gameObject.GetComponent<ItemDishLocator>() != null)
                {
                    ItemDishLocator itemDishLocator = renderer.gameObject.GetComponent<ItemDishLocator>();
                    if (itemDishLocator == null)
                    {
                        _spriteRenderers.Add(renderer);
                    }
                    else
                    {
                        _dishLocators.Add(itemDishLocator);
                        _dishLocatorParents.Add(itemDishLocator.transform.parent);
                    }
                }
            }
            else
            {
                DestroyImmediate(renderer.gameObject);
            }
        }

        // Dish locators take the sorting layer of the first sprite renderer, so they draw in the
        // same layer as the item.
        if (SpriteRenderers.Count > 0 && _dishLocators.Count > 0)
        {
            int spriteRendererLayerId = SpriteRenderers[0].sortingLayerID;
            foreach (var locator in _dishLocators)
            {
                locator.SetLayer(spriteRendererLayerId);
            }
        }
    }

    void PreProcessInteraction()
    {
        // Collects colliders on inactive children too, and gives the locator group a
        // back-reference to this visual.
        VisualColliders = gameObject.GetComponentsInChildren<Collider>(true).ToList();
        LocatorGroup = gameObject.GetComponentInChildren<MapLocatorGroupComponent>(true);
        if (LocatorGroup)
            LocatorGroup.ItemVisual = this;
    }


}
