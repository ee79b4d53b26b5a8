namespace FluxCore
{
    /// <summary>
    /// Score subtypes that store packages and in-game prices are paid in.
    /// </summary>
    public enum InGameCurrencyType
    {
        Coin = ScoreType.Coin,
        Life = ScoreType.Life,
    }
}
