/*
 * Base for components that react to touch events on the InteractionItemRegister sharing their
 * GameObject. Awake hooks the six abstract handlers onto the register's delegates, and
 * ItemInteractionManager invokes them.
 */
using UnityEngine;

[RequireComponent(typeof (InteractionItemRegister))]
public abstract class InteractionEventComponent : MonoBehaviour {

    protected InteractionItemRegister interactionRegister;
    
    /// <summary>
    /// Subclasses overriding Awake must call this base version, or no handler is connected;
    /// OnHoldAborted is not hooked here.
    /// </summary>
    protected virtual void Awake()
    {
        interactionRegister = gameObject.GetComponent<InteractionItemRegister>();
        interactionRegister.OnPressed += OnPressed;
        interactionRegister.OnHoldStart += OnHoldStart;
        interactionRegister.OnHoldEnd += OnHoldEnd;
        interactionRegister.OnHold += OnHold;
        interactionRegister.OnFocusLost += OnFokusLost;
        interactionRegister.OnPressedDown += OnPressedDown;
    }

    protected virtual void Start() {
    }

    public abstract void OnPressed(ItemVisualBase item);
    public abstract void OnHoldStart(ItemVisualBase item);
    public abstract void OnHoldEnd(ItemVisualBase item);
    public abstract void OnHold(ItemVisualBase item);
    public abstract void OnFokusLost(ItemVisualBase item);
    public abstract void OnPressedDown(ItemVisualBase item);
}
