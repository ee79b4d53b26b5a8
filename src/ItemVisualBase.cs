/*
 * Abstract base for an item's visual on the map. It keeps inspector-set references behind
 * properties that only subclasses may set: an original position, an interaction object, the item's
 * locator group and its colliders. Every behaviour is left abstract. This covers promise-returning
 * state changes, appearing and disappearing, prepare and complete hooks for animation, entering
 * and leaving selection mode, and a PreProcess step.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;

public abstract class ItemVisualBase : MonoBehaviour
{
    [SerializeField] private Vector3 _originalPosition;
    [SerializeField] private GameObject _interactionGameObject;
    [SerializeField] private MapLocatorGroupComponent _locatorGroup;
    [SerializeField] private List<Collider> _visualColliders;

    public Vector3 OriginalPosition
    {
        get { return _originalPosition; }
        protected set { _originalPosition = value; }
    }

    public GameObject InteractionGameObject
    {
        get { return _interactionGameObject; }
        protected set { _interactionGameObject = value; }
    }

    public MapLocatorGroupComponent LocatorGroup
    {
        get { return _locatorGroup; }
        protected set { _locatorGroup = value; }
    }


    public List<Collider> VisualColliders
    {
        get { return _visualColliders; }
        protected set { _visualColliders = value; }
    }

    /// <summary>
    /// Returns a promise, so callers can chain work after the state change finishes.
    /// </summary>
    public abstract IPromise SetVisualState(MapItemVisualStates visualState, bool instant);

    public abstract IPromise Appear(float index);

    public abstract IPromise Disappear(float index);

    public abstract bool OnAnimationPrepare();

    public abstract void OnAnimationComplete();

    public abstract void EnterSelectionMode();

    public abstract void ExitSelectionMode();

    public abstract void PreProcess();
}
