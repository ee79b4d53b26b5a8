using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Tests.Economy
{
    /// <summary>Starts the game as the host does, from the "PreLoader" scene (whose Preloader wires the handlers) into the main scene.</summary>
    public abstract class EconomyTest : GameTest
    {
        protected InventoryManager Inventory => Get<InventoryManager>();
        protected ExchangeManager Exchange => Get<ExchangeManager>();
        protected LifeManager Lives => Get<LifeManager>();

        /// <summary>Starts the game into the main scene and runs until the life and payment managers are ready.</summary>
        protected void StartProject() => StartGame(() => Lives.IsReady() && Get<FluxPaymentManager>().IsReady());

        /// <summary>Opens a popup through PopupManager.</summary>
        protected T ShowPopup<T>() where T : BasePopup
        {
            var popup = Get<PopupManager>().Show<T>();
            EngineLoop.Frame();
            return popup;
        }

        /// <summary>Quits and starts again on the same device and server.</summary>
        protected void Restart()
        {
            EngineLoop.Reset(DataPath);
            StartProject();
        }

        protected int Coins => Inventory.GetValue(ExchangeType.Score, ScoreType.Coin);

        protected static ExchangeData Score(ScoreType type, int value) => new ExchangeData(ExchangeType.Score, (int)type, value);
    }
}
