using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.inventoryManager;
using FluxCore;
using Zenject;

namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// Carries out exchanges through the handler of their type. A commit changes the amount at once
    /// but keeps it from the player's view; the submit of the same exchange shows it (the HUD
    /// counts up when the reward's animation lands). ProcessExchangesAtomic applies a list all or
    /// none.
    /// </summary>
    public class ExchangeManager : BaseManager<ExchangeManager>
    {
        [Inject] private InventoryManager _inventoryManager;

        private readonly Dictionary<ExchangeType, IExchangeHandler> _handlers = new Dictionary<ExchangeType, IExchangeHandler>();
        private readonly HashSet<ExchangeData> _committed = new HashSet<ExchangeData>();

        protected override bool IsUseAssetLoader => false;

        public void AddHandler(IExchangeHandler handler)
        {
            _handlers[handler.Type] = handler;
        }

        public ExchangeResult CheckExchangeValidity(ExchangeData exchange)
        {
            var handler = GetHandler(exchange);
            if (handler == null)
            {
                return new ExchangeResult(false, exchange, "No handler for " + exchange.Type);
            }

            return handler.CheckExchangeValidity(exchange, 0);
        }

        public void CommitExchange(ExchangeData exchange, int reasonId = 0, int reasonItemId = 0)
        {
            var handler = GetHandler(exchange);
            if (handler == null)
            {
                return;
            }

            _inventoryManager.Hold(exchange);
            if (handler.OnProcessExchange(exchange, reasonId, reasonItemId))
            {
                _committed.Add(exchange);
            }
            else
            {
                _inventoryManager.Show(exchange);
                LogManager.sendLogErrorEvent("Exchange not committed: " + exchange, LogPriority.High, nameof(ExchangeManager), nameof(CommitExchange));
            }
        }

        public void CommitExchanges(List<ExchangeData> exchanges, int reasonId = 0)
        {
            foreach (var exchange in exchanges)
            {
                CommitExchange(exchange, reasonId);
            }
        }

        /// <summary>
        /// Shows a committed exchange to the player; one that was not committed is processed now
        /// (and so shown at once).
        /// </summary>
        public void SubmitExchange(ExchangeData exchange, int reasonId = 0, int reasonItemId = 0)
        {
            if (_committed.Remove(exchange))
            {
                _inventoryManager.Show(exchange);
                return;
            }

            var handler = GetHandler(exchange);
            if (handler != null && !handler.OnProcessExchange(exchange, reasonId, reasonItemId))
            {
                LogManager.sendLogErrorEvent("Exchange not submitted: " + exchange, LogPriority.High, nameof(ExchangeManager), nameof(SubmitExchange));
            }
        }

        /// <summary>
        /// All exchanges go through or none: every one is checked first, and if one still fails the
        /// ones already done are rolled back with their reversed exchange.
        /// </summary>
        public bool ProcessExchangesAtomic(List<ExchangeData> exchanges, int reasonId, int reasonItemId)
        {
            foreach (var exchange in exchanges)
            {
                var handler = GetHandler(exchange);
                if (handler == null || !handler.IsReady() || !handler.CheckExchangeValidity(exchange, reasonId, reasonItemId).isValid)
                {
                    return false;
                }
            }

            var processed = new List<ExchangeData>();
            foreach (var exchange in exchanges)
            {
                if (!GetHandler(exchange).OnProcessExchange(exchange, reasonId, reasonItemId))
                {
                    for (var i = processed.Count - 1; i >= 0; i--)
                    {
                        var done = processed[i];
                        GetHandler(done).OnRollbackExchange(new ExchangeData(done.Type, done.SubType, -done.Value), reasonId, reasonItemId);
                    }

                    return false;
                }

                processed.Add(exchange);
            }

            return true;
        }

        private IExchangeHandler GetHandler(ExchangeData exchange)
        {
            IExchangeHandler handler;
            if (_handlers.TryGetValue(exchange.Type, out handler))
            {
                return handler;
            }

            LogManager.sendLogErrorEvent("No exchange handler for " + exchange, LogPriority.High, nameof(ExchangeManager), nameof(GetHandler));
            return null;
        }
    }
}
