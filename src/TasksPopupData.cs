/*
 * Carries the options for opening the tasks popup: StartFrom names the tab GameObject to open
 * first, and UnlockFood is stored next to the base popup fields.
 */
using FluxCore.AbTest;
using System;
using System.Collections.Generic;
using UnityEngine;


public class TasksPopupData : PopupData
{
    public string StartFrom;
    public string UnlockFood;

    public TasksPopupData(string name, string startFrom, string unlockFood = null, Action callback = null, Transform parent = null, List<object> quickParameters = null) : base(name, callback, parent, quickParameters)
    {
        StartFrom = startFrom;
        UnlockFood = unlockFood;
    }
}
