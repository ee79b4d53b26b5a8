using System.Collections.Generic;

/// <summary>
/// Adds the details every logged action carries (the version of the level data) to its extras.
/// </summary>
public class LogExtraHandler
{
    public class LogExtraDetailedData
    {
        public int LevelVersionCode { get; set; }
        public long LevelUpdateTime { get; set; }
    }

    public static LogExtraDetailedData LogExtraDetailed { get; set; } = new LogExtraDetailedData();

    /// <summary>
    /// Puts the details into extras, keeping what the caller already set.
    /// </summary>
    public virtual void AddExtras(Dictionary<string, object> extras)
    {
        if (LogExtraDetailed.LevelVersionCode != 0 && !extras.ContainsKey("levelVersionCode"))
        {
            extras["levelVersionCode"] = LogExtraDetailed.LevelVersionCode;
        }

        if (LogExtraDetailed.LevelUpdateTime != 0 && !extras.ContainsKey("levelUpdateTime"))
        {
            extras["levelUpdateTime"] = LogExtraDetailed.LevelUpdateTime;
        }
    }
}
