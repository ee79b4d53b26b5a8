using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using UnityEngine;

/// <summary>
/// Create Dialog Window when story mode is begin
/// </summary>
public class DialogManager : BaseManager<DialogManager>
{
    /// <summary>
    /// Loads the dialog collection from "Dialogues" and reports ready only after every pending
    /// asset read is done.
    /// </summary>
    public DialogCollection Dialogs;

    private const string CollectionPath = "Dialogues";

    private event Action<Dialog> OnDialogStarted;
    private event Action<Dialog> OnDialogEnded;
    private event Action<Speech> OnSpeechPassed;
    private event Action<Speech> OnSpeechStarted;

    protected override bool IsPersistent { get { return false; } }


    protected override IEnumerator InitializeManager()
    {
        ReadCollection<DialogCollection>(CollectionPath, c => Dialogs = c);

        yield return new WaitWhile(IsWaitingAnyAsset);

        SetManagerReady();
    }

    /// <summary>
    /// Creates Dialog Window
    /// </summary>
    /// <param name="dialog">Dialog.</param>
    private void StartDialog(Dialog dialog)
    {
        if (OnDialogStarted != null)
            OnDialogStarted(dialog);

        // Speeches are played in ascending order value, not list order; OnDialogEnded runs from
        // the last speech's end callback.
        this.ShowSpeechList(dialog.id, dialog.speechs.OrderBy(s => s.order).ToList(), () =>
        {
            if (OnDialogEnded != null)
                OnDialogEnded(dialog);
        });
    }

    /// <summary>
    /// Start Dialog with dialog id
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void StartDialog(string id)
    {
        // Throws for an unknown id, since the lookup does not guard.
        StartDialog(Dialogs.GetDialogById(id));
    }

    /// <summary>
    /// Called for pulsing one speech. When this speech passes, again called for the next speech.
    /// </summary>
    /// <param name="sp">Speech.</param>
    /// <param name="dialogId">Dialog id</param>
    /// <param name="callback">Call back when the speech passed.</param>
    private void ShowSpeech(Speech sp, string dialogId, Action callback, Action endCallback)
    {
        if (OnSpeechStarted != null)
            OnSpeechStarted(sp);
        DialogWindow.Create(sp, dialogId, callback, endCallback);
    }

    /// <summary>
    /// This function is used to pulse a Speech list. This function deletes passed button and only remain last button. After last speech pulsed, call endCallback.
    /// </summary>
    /// <param name="list">List.</param>
    /// <param name="endCallback">End callback.</param>
    private void ShowSpeechList(string id, List<Speech> list, Action endCallback)
    {
        // Works on a copy so the caller's list is never changed while speeches are removed.
        List<Speech> tmpList = new List<Speech>();
        tmpList.AddRange(list);

        // Every speech except the last gets a next callback that reports it passed and shows the
        // rest; the last gets none, so Next on it ends the dialog. An empty list throws on PopAt.
        if (tmpList.Count > 1)
        {
            Speech tmpSp = tmpList.PopAt(0);

            // Skip on any speech calls endCallback directly, so the remaining speeches and their
            // SpeechPassed events are skipped.
            ShowSpeech(tmpSp, id,
                () =>
                {
                    if (OnSpeechPassed != null)
                        OnSpeechPassed(tmpSp);

                    this.ShowSpeechList(id, tmpList, endCallback);
                }, endCallback);

        }
        else
        {
            this.ShowSpeech(tmpList.PopAt(0), id, null, endCallback);
        }
    }


    #region Observer

    /// <summary>
    /// Only IDialogSubscriber instances are wired; others are ignored. Remove must get the same
    /// instance to detach.
    /// </summary>
    public override void AddDelegate(ISubscriber subscriber)
    {
        IDialogSubscriber dialogSub = subscriber as IDialogSubscriber;
        if (dialogSub != null)
        {
            OnDialogEnded += dialogSub.DialogEnded;
            OnDialogStarted += dialogSub.DialogStarted;
            OnSpeechPassed += dialogSub.SpeechPassed;
            OnSpeechStarted += dialogSub.SpeechStarted;
        }
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
        IDialogSubscriber dialogSub = subscriber as IDialogSubscriber;
        if (dialogSub != null)
        {
            OnDialogEnded -= dialogSub.DialogEnded;
            OnDialogStarted -= dialogSub.DialogStarted;
            OnSpeechPassed -= dialogSub.SpeechPassed;
            OnSpeechStarted -= dialogSub.SpeechStarted;
        }
    }

    #endregion
}
