namespace Match3
{
    public enum TriggerSource
    {
        /// <summary>
        /// PowerUp is 0 and is the default value of this type.
        /// </summary>
        PowerUp,
        Neighbor,
        Hammer,
        Match,
        Merge,
        DropDestroy
    }
}
