/*
 * Popup data carrying IsSend, which LifeRequestPopup reads in Start to choose send mode over ask
 * mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LifeRequestPopupData : PopupData
{
    public bool IsSend;
    public LifeRequestPopupData(string name, bool isSend, Action callback = null, Transform parent = null, List<object> quickParameters = null) : base(name, callback, parent, quickParameters)
    {
        IsSend = isSend;
    }
}
