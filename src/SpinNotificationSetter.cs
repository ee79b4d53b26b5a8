/*
 * Maintains two spin notifications from the spin manager's state: a ready notification timed to
 * the remaining cooldown and a forgotten reminder a configurable interval later. Start waits for
 * the spin, notification and configuration managers and reads the interval. It then schedules once
 * and subscribes, so each spin state change reschedules. While spin is locked, nothing is added or
 * cancelled.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class SpinNotificationSetter : MonoBehaviour, ISpinSubscriber
{
    [Inject] private SpinManager _spinManager;
    [Inject] private com.calnero.notification.NotificationManager _notificationManager;
    [Inject] private GameConfigurationManager _configurationManager;

    private int _reminderInterval;

    protected IEnumerator Start()
    {
        yield return new WaitUntil(IsReady);

        // 3600 seconds (one hour) is passed as the default value for the Spin.ReminderInterval
        // lookup.
        _reminderInterval = _configurationManager.GetIntConfiguration("Spin.ReminderInterval", (int) System.TimeSpan.FromHours(1).TotalSeconds);

        UpdateNotification();

        Subscribe();
    }

    protected void OnDestroy()
    {
        CancelSubscription();
    }
    
    private bool IsReady()
    {
        return _spinManager.IsReady() && _notificationManager.IsReady() && _configurationManager.IsReady();
    }

    #region ISpinSubscriber

    public void Subscribe()
    {
        _spinManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        // The null check lets OnDestroy run even when injection never filled the spin manager.
        if (_spinManager != null)
        {
            _spinManager.RemoveDelegate(this);
        }
    }

    public void OnSpinStateChange(bool state)
    {
        UpdateNotification();
    }

    #endregion
    
    /// <summary>
    /// The new interval takes effect the next time UpdateNotification runs; setting it does not
    /// reschedule anything by itself.
    /// </summary>
    public void SetReminderTime(int interval)
    {
        _reminderInterval = interval;
    }

    public int GetReminderInterval()
    {
        return _reminderInterval;
    }

    private void UpdateNotification()
    {
        // spin not unlocked, no need to send notification
        if (!_spinManager.IsSpinUnlocked())
            return;

        // send spin ready notification, if exist
        var spinRemainingTime = _spinManager.GetRemainingTime();
        if (spinRemainingTime > 0)
        {
            _notificationManager.AddNotification(new NotificationDataSpinReady((int)spinRemainingTime));
        }
        else
        {
            _notificationManager.EndNotification(1002);
        }

        // send spin forgotten notification, if exist
        if (_spinManager.IsSpinReady())
        {
            _notificationManager.AddNotification(new NotificationDataSpinForgotten(_reminderInterval));
        }
        else
        {
            _notificationManager.EndNotification(1003);
        }
    }
}
