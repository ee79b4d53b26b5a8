namespace com.calnero.core.objective
{
    /// <summary>
    /// State of an active task. The project names the states two ways; each pair is one member:
    /// Activated = START (waiting for the player), Completable = STARTED (a timed task's countdown
    /// runs), Finished = COUNTDOWNPASSED (the countdown is over, the task can be done),
    /// Completed = COMPLETED.
    /// </summary>
    public enum TaskState
    {
        START,
        Activated = START,
        STARTED,
        Completable = STARTED,
        COUNTDOWNPASSED,
        Finished = COUNTDOWNPASSED,
        COMPLETED,
        Completed = COMPLETED,
        FAILED
    }
}
