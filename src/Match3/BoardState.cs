namespace Match3
{
    public enum BoardState
    {
        /// <summary>
        /// Lock is 0, so a default-initialized BoardState is Lock.
        /// </summary>
        Lock,
        Unlocked,
        Complete,
        Fail,
        /// <summary>
        /// Accepted by the auto-play agents like Unlocked; nothing in the game sets it.
        /// </summary>
        ReleaseTime
    }
}
