namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// What the player lacks when a score exchange is refused.
    /// </summary>
    public enum DiffType
    {
        Undefined = 0,
        NeedCoine = 1,
        NeedOfferCoin = 2,
        NeedLife = 3,
    }
}
