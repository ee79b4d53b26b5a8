using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raise an action when the object it's attached on is selected on an event system
/// </summary>
public class OnSelectDetector : MonoBehaviour, ISelectHandler
{
    /// <summary>
    /// Assigned by the owner; left null, selection does nothing.
    /// </summary>
    public Action OnSelectAction;
    
    public void OnSelect(BaseEventData eventData)
    {
        OnSelectAction?.Invoke();
    }
}
