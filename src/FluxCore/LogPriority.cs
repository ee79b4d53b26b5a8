namespace FluxCore
{
    /// <summary>
    /// How urgent a log entry is. The files use several spellings of the same level; they share its
    /// value. Entries from High up are sent to the server at once, the others with the next batch.
    /// </summary>
    public enum LogPriority
    {
        NORMAL = 0,
        LOG_NORMAL = NORMAL,
        Standard = NORMAL,
        Medium = 1,
        MEDIUM = Medium,
        Business = 2,
        MEMORY = 3,
        High = 4,
        HIGH = High,
        Error = 5,
        Critical = 6,
        CRIT = Critical,
        Urgent = Critical
    }
}
