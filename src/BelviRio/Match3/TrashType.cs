namespace BelviRio.Match3
{
    /// <summary>
    /// The debris an obstacle view leaves on the board when one of its layers breaks.
    /// </summary>
    public enum TrashType
    {
        None = 0,
        Ice,
        Coconut,
        Honey,
        IceCream,
        Jam,
        Stone,
        Candle,
    }
}
