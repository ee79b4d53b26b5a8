/*
 * Lets a scene button send the player to the store rating flow by calling
 * RateAppManager.RedirectedToStore.
 */
using com.calnero.RateApp;
using FluxCore;
using UnityEngine;
using Zenject;


public class TaskRateApp : MonoBehaviour
{
    [Inject] private RateAppManager _rateAppManager;

    #region InspectorExposedMethods
    public void OnRateClicked()
    {
        _rateAppManager.RedirectedToStore();
    }
    #endregion
}
