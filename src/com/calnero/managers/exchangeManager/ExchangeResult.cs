namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// Answer of a validity check: whether the exchange may go through, and why not.
    /// </summary>
    public class ExchangeResult
    {
        public bool isValid { get; set; }
        public ExchangeData Exchange { get; set; }
        public string Reason { get; set; }

        public ExchangeResult()
        {
        }

        public ExchangeResult(bool isValid, ExchangeData exchange, string reason)
        {
            this.isValid = isValid;
            Exchange = exchange;
            Reason = reason;
        }
    }
}
