namespace com.calnero.notification
{
    /// <summary>
    /// A local notification: its id (one scheduled notification per id), the localization keys of
    /// its title and body, and its delay in seconds.
    /// </summary>
    public abstract class NotificationData
    {
        public int Id { get; protected set; }
        public string TitleText { get; protected set; }
        public string BodyText { get; protected set; }
        public int Delay { get; protected set; }
    }
}
