/*
 * Special-offer reminder notification, id 1004, which is the same id
 * SpecialOfferNotificationSetter cancels; its title and body are localization keys.
 */
using com.calnero.notification;

public class NotificationDataSpecialOfferReminder : NotificationData
{
    public NotificationDataSpecialOfferReminder(int delay)
    {
        Id = 1004;
        Delay = delay;
        TitleText = "localnotification.ingame.specialofferreminder.title";
        BodyText = "localnotification.ingame.specialofferreminder.message";
    }
}
