/*
 * Carries the title, message, button texts and callbacks that ConfirmationPopup reads in Start,
 * and passes the rest to the PopupData base.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections.Generic;

public class ConfirmationPopupData : PopupData
{
    public Action AcceptCallback;
		
    public string AcceptText;

    public Action DeclineCallback;

    public string DeclineText;

    public string Message;

    public string[] MessageReplacementList;

    public string Title;

    public bool ShowCrossButton = true;
    
    /// <summary>
    /// The constructor always assigns ShowCrossButton, so leaving it out gives false rather than
    /// the field's initial true. Leaving out DeclineCallback or DeclineText makes ConfirmationPopup
    /// use its one-button layout.
    /// </summary>
    public ConfirmationPopupData(string name, string Title, string Message, string[] MessageReplacementList,
        Action AcceptCallback, string AcceptText, Action DeclineCallback = null,
        string DeclineText = "", bool ShowCrossButton = false, Action callback = null, Transform parent = null,
        List<object> quickParameters = null) : base(name, callback, parent, quickParameters)
    {
        this.Message = Message;
        this.MessageReplacementList = MessageReplacementList;
        this.Title = Title;
        this.AcceptCallback = AcceptCallback;
        this.DeclineCallback = DeclineCallback;
        this.AcceptText = AcceptText;
        this.DeclineText = DeclineText;
        this.ShowCrossButton = ShowCrossButton;
    }
}
