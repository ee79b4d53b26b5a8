/*
 * Carries the local and remote snapshots keyed by section name, and the callback that receives
 * true to keep local data or false for remote. The name, callback, parent and parameters go to the
 * base popup data.
 */
using System.Collections.Generic;
using FluxCore.ScriptableObjects;
using System;
using UnityEngine;
[Serializable]
public class LoadDataSelectionPopupData : PopupData
{
    public Dictionary<string, FluxCore.SerializableData> dataLocal;
    public Dictionary<string, FluxCore.SerializableData> dataRemote;
    public FluxCore.ScriptableObjects.SelectionPopUpTypes type;
    public Action<bool> chooseFunction;
    public LoadDataSelectionPopupData(string name, Dictionary<string, FluxCore.SerializableData> dataLocal, Dictionary<string, FluxCore.SerializableData> dataRemote , Action<bool> chooseFunction, Action callback = null, Transform parent = null, List<object> quickParameters = null)
        : base(name, callback, parent, quickParameters)
    {
        this.dataLocal = dataLocal;
        this.dataRemote = dataRemote;
        this.chooseFunction = chooseFunction;
    }
}
