/*
 * Popup data adding an isFirstTime flag, which NameEnterPopup reads to choose its analytics action
 * ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NameEnterPopupData : PopupData
{
    public bool isFirstTime;

    public NameEnterPopupData(string name, bool isFirstTime, Action callback = null, Transform parent = null, List<object> quickParameters = null) : base(name, callback, parent, quickParameters)
    {
        this.isFirstTime = isFirstTime;
    }
}
