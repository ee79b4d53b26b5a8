namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// Score subtypes under the SoftCurrency spelling of the Score exchange type.
    /// </summary>
    public enum ExchangeSubSoftCurrency
    {
        Coin = ScoreType.Coin,
    }
}
