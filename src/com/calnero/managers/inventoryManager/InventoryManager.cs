using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using FluxCore;
using FluxCore.DataGenerator;
using Zenject;

namespace com.calnero.managers.inventoryManager
{
    /// <summary>
    /// The player's amounts of scores and boosters, kept in the "Inventory" data (Score and Booster
    /// by subtype). Process applies an exchange if the handler of its type allows it, stores what
    /// the handler's Clamp leaves, logs it under the reason ids and tells OnInventoryProcess. An
    /// exchange the ExchangeManager commits is stored at once but shown (GetValue,
    /// OnInventoryProcess) only when it is submitted, so a reward's counter runs from the old
    /// amount to the new one.
    /// </summary>
    public class InventoryManager : BaseManager<InventoryManager>
    {
        private const string DataKey = "Inventory";

        [Inject] private DataManager _dataManager;
        [Inject] private LogManager _logManager;

        /// <summary>
        /// Called after an exchange changed the inventory (for a committed exchange: when it is
        /// submitted).
        /// </summary>
        public Action<ExchangeData> OnInventoryProcess;

        public ILevelGetter levelGetter { get; set; }

        private readonly Dictionary<ExchangeType, IInventoryHandler> _handlers = new Dictionary<ExchangeType, IInventoryHandler>();
        private readonly HashSet<ExchangeData> _held = new HashSet<ExchangeData>();
        /// <summary>
        /// Committed exchanges not shown yet, with the change they made to the stored amount.
        /// </summary>
        private readonly Dictionary<ExchangeData, int> _unshown = new Dictionary<ExchangeData, int>();
        private FluxInventoryData _data;

        protected override bool IsUseAssetLoader => false;

        protected override bool CanInitialize()
        {
            return base.CanInitialize() && _dataManager.IsReady();
        }

        protected override IEnumerator InitializeManager()
        {
            _data = _dataManager.GetFluxData<FluxInventoryData>(DataKey);
            SetManagerReady();
            yield break;
        }

        public void AddHandler(IInventoryHandler handler)
        {
            _handlers[handler.Type] = handler;
        }

        public IInventoryHandler GetHandler(ExchangeType type)
        {
            IInventoryHandler handler;
            return _handlers.TryGetValue(type, out handler) ? handler : null;
        }

        /// <summary>
        /// The amount the player is shown: the stored one less what committed exchanges not yet
        /// submitted added.
        /// </summary>
        public int GetValue(ExchangeType type, int subType)
        {
            var value = GetStoredValue(type, subType);
            foreach (var unshown in _unshown)
            {
                if (unshown.Key.Type == type && unshown.Key.SubType == subType)
                {
                    value -= unshown.Value;
                }
            }

            return value;
        }

        /// <summary>
        /// False, with nothing changed, when the type has no handler or store or the handler
        /// refuses the exchange (for example spending more than is held).
        /// </summary>
        public bool Process(ExchangeData exchange, int reasonId = 0, int reasonItemId = 0, Dictionary<string, object> extras = null)
        {
            var handler = GetHandler(exchange.Type);
            var amounts = GetAmounts(exchange.Type);
            if (handler == null || amounts == null)
            {
                LogManager.sendLogErrorEvent("No inventory for " + exchange, LogPriority.High, nameof(InventoryManager), nameof(Process));
                return false;
            }

            var currentValue = GetStoredValue(exchange.Type, exchange.SubType);
            if (!handler.IsValid(currentValue, exchange, reasonId, reasonItemId))
            {
                return false;
            }

            var newValue = handler.Clamp(currentValue, exchange, reasonId, reasonItemId);
            amounts[exchange.SubType.ToString()] = newValue;
            _dataManager.SyncFluxData(DataKey, _data);
            handler.OnProcessed(newValue, exchange, reasonId, reasonItemId);
            Log(exchange, newValue, reasonId, reasonItemId, extras);

            if (_held.Contains(exchange))
            {
                int unshownChange;
                _unshown.TryGetValue(exchange, out unshownChange);
                _unshown[exchange] = unshownChange + newValue - currentValue;
            }
            else if (OnInventoryProcess != null)
            {
                OnInventoryProcess(exchange);
            }

            return true;
        }

        /// <summary>
        /// While held, a processed exchange changes the stored amount without showing it; Show
        /// shows it and tells OnInventoryProcess (the ExchangeManager's commit and submit).
        /// </summary>
        internal void Hold(ExchangeData exchange)
        {
            _held.Add(exchange);
        }

        internal void Show(ExchangeData exchange)
        {
            _held.Remove(exchange);
            if (_unshown.Remove(exchange) && OnInventoryProcess != null)
            {
                OnInventoryProcess(exchange);
            }
        }

        private int GetStoredValue(ExchangeType type, int subType)
        {
            var amounts = GetAmounts(type);
            int value;
            return amounts != null && amounts.TryGetValue(subType.ToString(), out value) ? value : 0;
        }

        private Dictionary<string, int> GetAmounts(ExchangeType type)
        {
            if (_data == null)
            {
                return null;
            }

            switch (type)
            {
                case ExchangeType.Score:
                    return _data.Score;
                case ExchangeType.Booster:
                    return _data.Booster;
                default:
                    return null;
            }
        }

        private void Log(ExchangeData exchange, int newValue, int reasonId, int reasonItemId, Dictionary<string, object> extras)
        {
            var logExtras = extras != null ? new Dictionary<string, object>(extras) : new Dictionary<string, object>();
            logExtras["exchangeType"] = exchange.Type.ToString();
            logExtras["subType"] = exchange.SubType;
            logExtras["total"] = newValue;
            if (levelGetter != null)
            {
                logExtras["level"] = levelGetter.GetLevel();
            }

            _logManager.logAction(reasonId, reasonItemId, logExtras, "inventory", exchange.Value);
        }
    }
}
