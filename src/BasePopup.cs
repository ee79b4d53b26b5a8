/*
 * Common popup behaviour used by PopupManager: show and hide animations with an optional
 * completion callback, escape handling and a close hook. OnClose marks the popup as properly
 * closed. If the object is destroyed before that, OnDestroy logs a warning and calls OnClose
 * itself, so subclass cleanup placed in OnClose still runs.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using MobileInput;
using com.calnero.managers;
using FluxCore;
using com.calnero.sounds;

public class BasePopup : MonoBehaviour {
    public PopupData Data;
    [HideInInspector]
    public PopupManager PopupManager;
    [SerializeField]
    protected Animator Animator;
    
    /// <summary>
    /// Set only by OnClose. A subclass that overrides OnClose without calling base will log the
    /// warning on every destroy.
    /// </summary>
    private bool _safeDestroyed;

    protected virtual void OnDestroy() {
        if (!_safeDestroyed) {
            Debug.LogWarning(name + " destroyed with Destroy or DestroyImmediate");
            OnClose();
        }
    }

    public virtual void PlayShowAnimation(System.Action callback = null) {
        if (BaseManager<SoundManager>.IsManagerActiveAndReady()) {
            SingletonComponent<SoundManager>.Instance.PlaySound("1", false);
        }

        if (Animator != null) {
            // The state behaviour invokes the callback when the enter state exits. Update(0f)
            // applies the new state at once instead of waiting for the next animator update.
            Animator.GetBehaviour<PopupEnterState>().StateExit = callback;
            Animator.Play("Popup_Enter");
            Animator.Update(0f);
        }
        else {
            Debug.LogWarning(name + " doest have animator. Override PlayShowAnimation if you dont want default popup animation.");
            if (callback != null)
                callback.Invoke();
        }
    }

    public virtual void PlayHideAnimation(System.Action callback = null) {
        if (BaseManager<SoundManager>.IsManagerActiveAndReady()) {
            SingletonComponent<SoundManager>.Instance.PlaySound("2", false);
        }

        if (Animator != null) {
            Animator.GetBehaviour<PopupExitState>().StateExit = callback;
            Animator.Play("Popup_Exit");
            Animator.Update(0f);
        }
        else {
            Debug.LogWarning(name + " doest have animator. Override PlayHideAnimation if you dont want default popup animation.");
            if (callback != null)
                callback.Invoke();
        }
    }

    public virtual void OnEscapePressed() {
       PopupManager.Hide(this);
    }

    public virtual void OnClose() {
        _safeDestroyed = true;
    }

    public virtual void OnOutsideClick() {
    }
}
