/*
 * Schedules the special-offer reminder to fire one hour before the active offer ends. It
 * reschedules once the managers are ready and again on every special-offer signal. When less than
 * an hour remains, it cancels the reminder instead.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenject;

public class SpecialOfferNotificationSetter : MonoBehaviour
{
    [Inject] private SpecialOfferManager _specialOfferManager;
    [Inject] private com.calnero.notification.NotificationManager _notificationManager;
    [Inject] private SpecialOfferSignal _specialOfferSignal;


    private const int NOTIF_ID = 1004;

    protected IEnumerator Start()
    {
        yield return new WaitUntil(IsReady);

        UpdateNotification();

        _specialOfferSignal.Listen(OnSpecialOfferChanged);
    }

    protected void OnDestroy()
    {
        _specialOfferSignal.Unlisten(OnSpecialOfferChanged);
    }

    private bool IsReady()
    {
        return _specialOfferManager.IsReady() && _notificationManager.IsReady();
    }

    private void OnSpecialOfferChanged(SpecialOffer specialOffer, bool isStarted)
    {
        UpdateNotification();
    }

    private void UpdateNotification()
    {
        // last remaining seconds
        var remainingTimeReminder = (int) new TimeSpan(1, 0, 0).TotalSeconds;

        var offerRemainingTime = _specialOfferManager.GetActiveOfferTimeLeft();

        // With 5400 seconds left, the delay is 5400 - 3600 = 1800; with 3000 seconds left, it is
        // -600, so the notification is ended.
        var delay = offerRemainingTime - remainingTimeReminder;
        if (delay <= 0) // cancel on expire
        {
            _notificationManager.EndNotification(NOTIF_ID);
            return;
        }

        _notificationManager.AddNotification(new NotificationDataSpecialOfferReminder(delay));
    }
}
