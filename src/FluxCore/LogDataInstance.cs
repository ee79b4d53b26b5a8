namespace FluxCore
{
    /// <summary>
    /// Action and state ids the framework defines for the game's logs.
    /// </summary>
    public class LogDataInstance
    {
        public static class LogAction
        {
            public const int MATCH3_START = 10400;
            public const int GAIN_LIFE = 10410;
            public const int UNLOCK_BOOSTER = 10420;
        }

        public static class LogState
        {
            public const int IN_GAME = 10500;
        }
    }
}
