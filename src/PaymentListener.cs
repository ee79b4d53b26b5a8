/*
 * Subscribes to payment results from Start until OnDestroy and answers them with popups. A success
 * shows a popup carrying the bought package, and a failure shows a fail popup unless the user
 * cancelled.
 */
using Core.Model;
using FluxCore;
using UnityEngine;
using Zenject;

public class PaymentListener : MonoBehaviour, IPaymentSubscriber
{
    [Inject] private PopupManager _popupManager;
    [Inject] private FluxPaymentManager _paymentManager;

    protected void Start()
    {
        Subscribe();
    }

    protected void OnDestroy()
    {
        CancelSubscription();
    }

    public void Subscribe()
    {
        _paymentManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        _paymentManager.RemoveDelegate(this);
    }
    
    public void OnPaymentSuccess(Package package)
    {
        // The popup data is named after the success popup type and carries the bought package to
        // it.
        var popupData = new PaymentSuccessPopupData(nameof(PaymentSuccessPopup));
        popupData.BoughtPackage = package;
        _popupManager.Show<PaymentSuccessPopup>(popupData);
    }

    public void OnPaymentFailed(Package package, bool isUserCanceled)
    {
        if(!isUserCanceled)
            _popupManager.Show<PaymentFailPopup>();
    }
}
