/*
 * Spin-forgotten reminder, id 1003, which SpinNotificationSetter cancels whenever no spin is
 * ready.
 */
using com.calnero.notification;

public class NotificationDataSpinForgotten : NotificationData
{
    public NotificationDataSpinForgotten(int delay)
    {
        Id = 1003;
        Delay = delay;
        TitleText = "localnotification.ingame.spinforgotten.title";
        BodyText = "localnotification.ingame.spinforgotten.message";
    }
}
