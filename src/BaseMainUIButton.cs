/*
 * Base class for main-screen buttons that fade out while a dialog runs and fade back in when it
 * ends. On Start it subscribes to the DialogManager singleton, finds the child Text, asks the
 * subclass for its label and wires the click to the subclass action. OnDestroy unsubscribes. Both
 * steps are guarded by Application.isPlaying, so they only run in play mode.
 */
using DG.Tweening;
using FluxCore;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class BaseMainUIButton : Button, IDialogSubscriber {
    public Text text;

    protected override void Start() {        
        if (Application.isPlaying) {
            CustomStart();
        }

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (Application.isPlaying)
        {
            CustomDestroy();
        }

        base.OnDestroy();
    }

    private void CustomDestroy()
    {
        CancelSubscription();
    }

    private void CustomStart()
    {
        Subscribe();
        text = gameObject.GetComponentInChildren<Text>();

        SetText();
        onClick.AddListener(ButtonAction);
    }

    /// <summary>
    /// Hiding fades the text and image to zero in 0.2 s, then deactivates the object. Showing
    /// activates the object first and then fades it to full in 0.1 s.
    /// </summary>
    private void Hide(bool value) {
        if(value) {
            Fade(0, 0.2f, () => {
                gameObject.SetActive(false);
            });          
        }
        else {
            gameObject.SetActive(true);
            Fade(1, 0.1f, () => { });
        }
    }

    private void Fade(float value, float duration, System.Action callback) {
        if(text != null) {
            text.DOFade(value, duration);
        }

        // The callback is attached to the image tween only; the text tween runs alongside it with
        // the same duration.
        image.DOFade(value, duration).OnComplete(() => {
            callback.Invoke();
        });
    }

    public void DialogStarted(Dialog dialog) {
        Hide(true);
    }

    public void DialogEnded(Dialog dialog)
    {
        Hide(false);
    }

    public void SpeechPassed(Speech speech) {

    }

    public void SpeechStarted(Speech speech) {
        
    }

    public void Subscribe() {
        SingletonComponent<DialogManager>.Instance.AddDelegate(this);
    }

    public void CancelSubscription() {
        SingletonComponent<DialogManager>.Instance.RemoveDelegate(this);
    }

    protected abstract void ButtonAction();
    protected abstract void SetText();
}
