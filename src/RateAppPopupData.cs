/*
 * Popup data for RateAppPopup with a fixed popup name, adding the content type, the shown
 * character and the actions for the Yes and No buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RateAppPopupData : PopupData
{
    public enum ContentType { Like, Rate };
    public enum Character { Meg, Bruno, Janet };

    public ContentType Type;
    public Character DisplayCharacter;

    public UnityAction YesAction;
    public UnityAction NoAction;

    /// <summary>
    /// Type and DisplayCharacter default to Like and Meg, the first enum values, unless set after
    /// construction.
    /// </summary>
    public RateAppPopupData(Action callback = null, Transform parent = null, List<object> quickParameters = null) :
        base("RateAppPopup", callback, parent, quickParameters)
    {
    }
}
