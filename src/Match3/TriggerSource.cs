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
        DropDestroy,
        /// <summary>
        /// A direct hit, as a power-up gives; the obstacle and block models name it so.
        /// </summary>
        Default = PowerUp,
        Direct = PowerUp
    }
}
