/*
 * Handles score exchanges through the injected inventory manager. Readiness is the manager's own,
 * and processing and rollback pass the exchange and reason ids to its Process. Validity comes from
 * the inventory handler for the exchange type.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Zenject;

public class ScoreExchangeHandler : IExchangeHandler
{
    [Inject] private InventoryManager _inventoryManager;

    public ExchangeType Type
    {
        get { return ExchangeType.Score; }
    }

    public bool IsReady()
    {
        return _inventoryManager.IsReady();
    }

    public ExchangeResult CheckExchangeValidity(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        ExchangeResult result = new ExchangeResult();

        IInventoryHandler inventoryHandler = _inventoryManager.GetHandler(exchange.Type);
        // The current stored value for this Type and SubType is what the handler checks the
        // exchange against.
        result.isValid = inventoryHandler.IsValid(_inventoryManager.GetValue(exchange.Type, exchange.SubType),
            exchange, reasonId, reasonItemId);

        return result;
    }

    public bool OnProcessExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        return _inventoryManager.Process(exchange, reasonId, reasonItemId);
    }

    public bool OnRollbackExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0)
    {
        return _inventoryManager.Process(exchange, reasonId, reasonItemId);
    }
}
