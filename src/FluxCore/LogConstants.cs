namespace FluxCore
{
    /// <summary>
    /// Ids of the entries the framework itself logs (user, session and save-data events).
    /// </summary>
    public class LogConstants
    {
        public const int USER_CREATED = 10001;
        public const int APPUID_CONFLICT = 10002;
        public const int MULTIPLE_SESSION = 10003;
        public const int DATA_CONFLICT = 10010;
        public const int DATA_REMOTE_INVALID = 10011;
        public const int DATA_LOCAL_INVALID = 10012;
    }
}
