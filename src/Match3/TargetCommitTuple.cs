namespace Match3
{
    /// <summary>
    /// Target progress reserved for a piece still flying to the goal panel; it is credited when
    /// the piece lands.
    /// </summary>
    public class TargetCommitTuple
    {
        public TargetType type;
        public int amount;

        public TargetCommitTuple(TargetType type, int amount)
        {
            this.type = type;
            this.amount = amount;
        }
    }
}
