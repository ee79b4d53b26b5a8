namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// Score subtypes under the Currency spelling of the Score exchange type.
    /// </summary>
    public enum CurrencyType
    {
        FreeLife = ScoreType.Life,
    }
}
