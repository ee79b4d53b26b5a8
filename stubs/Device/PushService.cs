// Stand-in for the push service (OneSignal/GCM): holds the app's registration, whether the player
// may post pushes, and the notification icons; it sends and receives nothing
using System;

namespace Device
{
    public static class PushService
    {
        public static string AppId { get; private set; }
        public static string SenderId { get; private set; }
        public static Func<string, string[]> ContentLocalizer { get; private set; }
        public static Action<string> NotificationOpened { get; private set; }
        public static bool PostAvailable { get; set; }
        public static string SmallIcon { get; set; }
        public static string LargeIcon { get; set; }

        public static void Register(string appId, string senderId, Func<string, string[]> contentLocalizer, Action<string> notificationOpened)
        {
            AppId = appId;
            SenderId = senderId;
            ContentLocalizer = contentLocalizer;
            NotificationOpened = notificationOpened;
        }
    }
}
