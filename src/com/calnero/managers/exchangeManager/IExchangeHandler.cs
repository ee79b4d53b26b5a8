namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// Carries out the exchanges of one ExchangeType for the ExchangeManager.
    /// </summary>
    public interface IExchangeHandler
    {
        ExchangeType Type { get; }

        bool IsReady();

        ExchangeResult CheckExchangeValidity(ExchangeData exchange, int reasonId, int reasonItemId = 0);

        bool OnProcessExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0);

        /// <summary>
        /// Undoes a processed exchange; the manager hands in the reversed exchange.
        /// </summary>
        bool OnRollbackExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0);
    }
}
