namespace com.calnero.quests
{
    /// <summary>
    /// A quest goes NEW (available, not yet shown) → ACTIVE (its tasks are being done) → FINISHED
    /// (every task done) → ACCEPTED (claimed in the tasks list). REJECTED ends a quest that was
    /// passed by. Started is the same member as ACTIVE.
    /// </summary>
    public enum QuestStateType
    {
        NEW,
        ACTIVE,
        Started = ACTIVE,
        FINISHED,
        ACCEPTED,
        REJECTED
    }
}
