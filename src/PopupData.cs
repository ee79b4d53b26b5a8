/*
 * Describes a popup request: the prefab name, an optional parent, a callback and extra loose
 * parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupData
{
    public List<object> Quick;
    public string Name;
    public Transform Parent;
    public Action Callback;

    public PopupData(string name, Action callback = null, Transform parent = null, List<object> quickParameters = null)
    {
        // Quick is never null after construction, so readers can count or iterate it without
        // checks.
        if (quickParameters == null)
        {
            quickParameters = new List<object>();
        }

        this.Quick = quickParameters;
        this.Name = name;
        this.Parent = parent;
        this.Callback = callback;
    }
}
