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
        Fail
    }
}
