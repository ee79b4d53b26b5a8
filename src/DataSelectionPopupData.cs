/*
 * Carries what the data selection popup needs: the vendor used for localization arguments, the
 * local and remote snapshots keyed by section name, and the selection type that picks the texts.
 * It also holds the callback for a choice, which gets true for local and false for remote, and a
 * cancel callback. The remaining arguments go straight to the base popup data.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
[Serializable]
public class DataSelectionPopupData : PopupData
{
    public VendorType vt;
    public Dictionary<string, FluxCore.SerializableData> dataLocal;
    public Dictionary<string, FluxCore.SerializableData> dataRemote;
    public FluxCore.ScriptableObjects.SelectionPopUpTypes type;
    public Action<bool> chooseFunction;
    public Action cancelFunction;
    public DataSelectionPopupData(string name, VendorType vt, Dictionary<string, FluxCore.SerializableData> dataLocal, Dictionary<string, FluxCore.SerializableData> dataRemote, FluxCore.ScriptableObjects.SelectionPopUpTypes type, Action<bool> chooseFunction, Action cancelFunction, Action callback = null, Transform parent = null, List<object> quickParameters = null)
        : base(name, callback, parent, quickParameters)
    {
        this.vt = vt;
        this.dataLocal = dataLocal;
        this.dataRemote = dataRemote;
        this.type = type;
        this.chooseFunction = chooseFunction;
        this.cancelFunction = cancelFunction;
    }
}
