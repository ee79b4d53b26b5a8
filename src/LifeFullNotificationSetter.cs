/*
 * Keeps the "lives full" local notification (id 1001) in step with the life manager. Once both
 * managers are ready, it schedules the notification and then recomputes it on every life update.
 * When no lives can be gained, it cancels the notification instead.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class LifeFullNotificationSetter : MonoBehaviour
{
    [Inject] private LifeManager _lifeManager;
    [Inject] private com.calnero.notification.NotificationManager _notificationManager;

    protected IEnumerator Start()
    {
        yield return new WaitUntil(IsReady);

        UpdateNotification();

        // The handler is added only after the first update, so the notification is set once even
        // if no life update event follows.
        _lifeManager.OnLifeUpdate += UpdateNotification;
    }

    protected void OnDestroy()
    {
        _lifeManager.OnLifeUpdate -= UpdateNotification;
    }

    private bool IsReady()
    {
        return _lifeManager.IsReady() && _notificationManager.IsReady();
    }

    private void UpdateNotification()
    {
        var maxGainAmount = _lifeManager.GetMaxGainAmount();
        if (maxGainAmount == 0)
        {
            _notificationManager.EndNotification(1001);
            return;
        }
        
        var delay = _lifeManager.GetNextUpdateRemainingTime();
        
        // Each life after the first adds 1200 seconds: with 3 lives to gain and 300 seconds to the
        // next one, the delay is 300 + 2 * 1200 = 2700.
        if(maxGainAmount > 1) 
            delay += (maxGainAmount - 1) * 20 * 60;
        
        _notificationManager.AddNotification(new NotificationDataLifeFull(delay));
    }
}
