using System;
using Device;

/// <summary>
/// Wraps the push service: registers the app once, tells the service whether this player may post
/// pushes to others and which icons the notifications show.
/// </summary>
public class PushNotificationHelper
{
    public static PushNotificationHelper Instance { get; private set; }

    public string notification_android_small_icon
    {
        get => PushService.SmallIcon;
        set => PushService.SmallIcon = value;
    }

    public string notification_android_large_icon
    {
        get => PushService.LargeIcon;
        set => PushService.LargeIcon = value;
    }

    /// <summary>
    /// The strings provider gives a key's text in every language, so the pushes this player posts
    /// reach each receiver in their own language.
    /// </summary>
    public static void Initialize(string oneSignalAppId, string googleProjectNumber, Func<string, string[]> localizedStringsProvider, Action<string> onNotificationOpened)
    {
        PushService.Register(oneSignalAppId, googleProjectNumber, localizedStringsProvider, onNotificationOpened);
        Instance = new PushNotificationHelper();
    }

    public void SetPostAvailable(bool available)
    {
        PushService.PostAvailable = available;
    }
}
