/*
 * Popup data that carries the package just bought and passes every other constructor argument
 * unchanged to PopupData.
 */
using Core;
using Core.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PaymentSuccessPopupData: PopupData
{
    public Package BoughtPackage;
    public PaymentSuccessPopupData(string name, Action callback = null, Transform parent = null, List<object> quickParameters = null) : base(name, callback, parent, quickParameters)
    {
    }
}
