/*
 * Starts a dialog by id and completes when a dialog ends, through a small subscriber that forwards
 * only the end event.
 */
using System;
using Zenject;

public class StartDialog : CutsceneCommand
{
    [Inject]
    private DialogManager _dialogManager;
    private string _dialogId;

    public enum Params
    {
        DialogId
    }

    public override void Start()
    {
        base.Start();
        
        DialogSub subscriber = new DialogSub();
        // The subscriber is registered before the dialog starts and removes itself in its own end
        // callback.
        _dialogManager.AddDelegate(subscriber);
        subscriber.OnDialogEnd = () =>
        {
            _dialogManager.RemoveDelegate(subscriber);
            Complete();
        };
        _dialogManager.StartDialog(_dialogId);
    }

    public override void ProcessCommandData()
    {
        _dialogId = commandData.GetParam("DialogId");
    }
}

public class DialogSub : IDialogSubscriber
{
    public Action OnDialogEnd;
    public void CancelSubscription()
    {
    }

    /// <summary>
    /// Reacts to any dialog ending; the dialog argument is not checked.
    /// </summary>
    public void DialogEnded(Dialog dialog)
    {
        OnDialogEnd?.Invoke();
    }

    public void DialogStarted(Dialog dialog)
    {
    }

    public void SpeechPassed(Speech speech)
    {
    }

    public void SpeechStarted(Speech speech)
    {
    }

    public void Subscribe()
    {
    }
}
