/*
 * Spin-ready notification, id 1002, scheduled with the spin's remaining time in seconds as its
 * delay.
 */
using com.calnero.notification;

public class NotificationDataSpinReady : NotificationData
{
    public NotificationDataSpinReady(int delay)
    {
        Id = 1002;
        Delay = delay;
        TitleText = "localnotification.ingame.spinready.title";
        BodyText = "localnotification.ingame.spinready.message";
    }
}
