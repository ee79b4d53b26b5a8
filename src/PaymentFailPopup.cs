/*
 * Failure notice that closes on any pointer click it receives through IPointerClickHandler.
 */
using com.calnero.sounds;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class PaymentFailPopup : BasePopup, IPointerClickHandler
{
    public PaymentFailPopup() : base()
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        this.PopupManager.Hide<PaymentFailPopup>();
    }
}
