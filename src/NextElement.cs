using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This class is used for control monster press and give an action with defining callback.
/// </summary>
public class NextElement : MonoBehaviour, IPointerDownHandler
{
    private Action callback;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (callback != null)
            callback();
    }

    /// <summary>
    /// Handlers are added, not replaced; call ClearCallBack first to keep a single action.
    /// </summary>
    public void SetCallBack(Action _callback)
    {
        callback += _callback;
    }
    
    public void ClearCallBack()
    {
        callback = null;
    }
}
