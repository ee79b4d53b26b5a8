namespace Core.Model
{
    /// <summary>
    /// Reason ids under which the framework's own exchanges are logged.
    /// </summary>
    public enum ExchangeReason
    {
        BankPurchase = 100100,
    }
}
