/*
 * Schedules the day-3 and day-7 periodic notifications whenever the app is paused or quits,
 * provided the notification manager is injected and ready.
 */
using UnityEngine;
using Zenject;

public class PeriodicNotificationSetter : MonoBehaviour
{
    [Inject] private com.calnero.notification.NotificationManager _notificationManager;

    private void OnApplicationPause(bool pauseStatus)
    {
        // Resuming passes false and is ignored, so only going to the background schedules.
        if (pauseStatus)
        {
            SetPeriodicNotifications();
        }
    }

    private void OnApplicationQuit()
    {
        SetPeriodicNotifications();
    }

    private void SetPeriodicNotifications()
    {
        if (_notificationManager == null || !_notificationManager.IsReady())
            return;

        _notificationManager.AddNotification(new NotificationDataPeriodicDay3());
        _notificationManager.AddNotification(new NotificationDataPeriodicDay7());
    }
}
