/*
 * Life-full notification, id 1001, with localization keys for its title and body and a delay in
 * seconds.
 */
using com.calnero.notification;

public class NotificationDataLifeFull : NotificationData
{
    public NotificationDataLifeFull(int delay)
    {
        Id = 1001;
        Delay = delay;
        TitleText = "localnotification.ingame.lifefull.title";
        BodyText = "localnotification.ingame.lifefull.message";
    }
}
