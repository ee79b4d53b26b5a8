using com.calnero.notification;

/// <summary>
/// Used by cheat to create notification.
/// </summary>
public class NotificationDataCheat : NotificationData
{
    public NotificationDataCheat(string title, string body, int delay)
    {
        // Id 1000 is distinct from the other in-game notification ids 1001 to 1004.
        Id = 1000;
        Delay = delay;
        TitleText = title;
        BodyText = body;
    }
}
