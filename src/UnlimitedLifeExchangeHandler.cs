/*
 * Grants unlimited lives through the injected life manager. Every exchange is valid, processing
 * starts or extends limitless mode by the exchange's Value, and rollback ends that mode.
 */
using com.calnero.managers.exchangeManager;
using Zenject;

public class UnlimitedLifeExchangeHandler : IExchangeHandler
{
    [Inject] private LifeManager _lifeManager;
    public ExchangeType Type
    {
        get { return ExchangeType.UnlimitedLife; }
    }

    public ExchangeResult CheckExchangeValidity(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        // The reason id is passed along as text in the result.
        return new ExchangeResult(true, exchange, reasonId.ToString());
    }

    public bool IsReady()
    {
        return _lifeManager.IsReady();
    }

    public bool OnProcessExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        return _lifeManager.StartOrExtendLimitlessMode(exchange.Value);
    }

    public bool OnRollbackExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        return _lifeManager.EndLimitlessMode();
    }
}
