using com.calnero.managers.exchangeManager;

namespace com.calnero.managers.inventoryManager
{
    /// <summary>
    /// Rules of one ExchangeType in the inventory: which changes are allowed and what amount a
    /// change leaves.
    /// </summary>
    public interface IInventoryHandler
    {
        ExchangeType Type { get; }

        bool IsValid(int currentValue, ExchangeData exchange, int reasonId, int reasonItemId);

        /// <summary>
        /// The amount stored after the exchange is applied to currentValue.
        /// </summary>
        int Clamp(int currentValue, ExchangeData exchange, int reasonId, int reasonItemId);

        void OnProcessed(int newValue, ExchangeData exchange, int reasonId, int reasonItemId);
    }
}
