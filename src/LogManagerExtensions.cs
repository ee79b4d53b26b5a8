using System.Collections.Generic;

public static class LogManagerExtensions
{
    /// <summary>
    /// Registers the game's own action and reason names with the log.
    /// </summary>
    public static void SetTorrerenLogReasonCodes(Dictionary<string, int> codes)
    {
        LogManager.AddReasonCodes(codes);
    }
}
