/*
 * Handles booster exchanges by delegating to the injected inventory manager. Readiness is the
 * manager's own, and processing and rollback forward the exchange with its reason ids to the
 * manager's Process. Validity is decided by the inventory handler registered for the exchange
 * type.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Zenject;

public class BoosterExchangeHandler : IExchangeHandler
{
    [Inject] private InventoryManager _inventoryManager;

    public ExchangeType Type
    {
        get { return ExchangeType.Booster; }
    }

    public bool IsReady()
    {
        return _inventoryManager.IsReady();
    }

    public bool OnProcessExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        return _inventoryManager.Process(exchange, reasonId, reasonItemId);
    }

    public bool OnRollbackExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        return _inventoryManager.Process(exchange, reasonId, reasonItemId);
    }

    public ExchangeResult CheckExchangeValidity(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        ExchangeResult result = new ExchangeResult();

        // The handler is looked up by the exchange's own Type and judges it against the current
        // stored value for that Type and SubType.
        IInventoryHandler inventoryHandler = _inventoryManager.GetHandler(exchange.Type);
        result.isValid = inventoryHandler.IsValid(_inventoryManager.GetValue(exchange.Type, exchange.SubType),
            exchange, reasonId, reasonItemId);

        return result;
    }
}
