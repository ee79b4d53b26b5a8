/*
 * Debug component that logs every special offer signal and offers inspector buttons to request a
 * new offer and to print whether one is active.
 */
using NaughtyAttributes;
using UnityEngine;
using Zenject;

public class SpecialOfferTest : MonoBehaviour
{
    [Inject] private SpecialOfferManager _specialOfferManager;
    [Inject] private SpecialOfferSignal _specialOfferSignal;
    private void Start()
    {
        // Listening starts in Start and is matched by Unlisten in OnDestroy.
        _specialOfferSignal.Listen(OnSpecialOfferSignal);       
    }

    private void OnDestroy()
    {
        _specialOfferSignal.Unlisten(OnSpecialOfferSignal);
    }

    private void OnSpecialOfferSignal(SpecialOffer specialOffer, bool isStarted)
    {
        Debug.LogFormat("[SpecialOffer] id: {0}, started  {1}", specialOffer.Id, isStarted);
    }
    
    [Button("Request New")]
    private void RequestNewOffer()
    {
        _specialOfferManager.RequestNewSpecialOffer();
    }

    [Button("Is Active")]
    private void IsActive()
    {
        // The id is printed as -1 when no offer is active.
        Debug.LogFormat("[SpecialOffer] active: {0}, id {1}", _specialOfferManager.HaveActiveOffer(), _specialOfferManager.HaveActiveOffer() ? _specialOfferManager.GetActiveSpecialOffer().Id : -1);
    }
}
