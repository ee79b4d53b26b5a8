/*
 * Popup data recording which disk error occurred, AllocationError or BufferUsed; the name defaults
 * to DiskFullPopup.
 */
using System.Collections.Generic;

public class DiskFullPopupData : PopupData
{
    public enum Type
    {
        AllocationError,
        BufferUsed
    }

    public Type ErrorType;

    public DiskFullPopupData(Type type, string name="DiskFullPopup", System.Action callback=null, UnityEngine.Transform parent=null, List<object> quickParameters = null) 
        : base(name, callback, parent, quickParameters)
    {
        ErrorType = type;
    }
}
