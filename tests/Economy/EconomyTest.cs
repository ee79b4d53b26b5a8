using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using Host;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    /// <summary>Starts the game as the host does, from the "PreLoader" scene (whose Preloader wires the handlers) into the main scene.</summary>
    public abstract class EconomyTest : GameTest
    {
        protected InventoryManager Inventory => Get<InventoryManager>();
        protected ExchangeManager Exchange => Get<ExchangeManager>();
        protected LifeManager Lives => Get<LifeManager>();
        protected PopupManager Popups => Get<PopupManager>();

        /// <summary>The actions the game logs (LogManager.logAction), with their data.</summary>
        protected readonly List<(int Id, Dictionary<string, object> Data)> Actions = new List<(int, Dictionary<string, object>)>();

        /// <summary>The addresses the game opened (Application.OpenURL).</summary>
        protected readonly List<string> Urls = new List<string>();

        /// <summary>Starts the game into the main scene, runs until the life and payment managers are ready and records the actions and addresses.</summary>
        protected void StartProject()
        {
            StartGame(() => Lives.IsReady() && Get<FluxPaymentManager>().IsReady());
            Get<LogManager>().addLogger(new Recorder(Actions));
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (message.StartsWith("Application.OpenURL: ")) Urls.Add(message.Substring(21));
            };
            EngineLoop.Frames(3);
        }

        /// <summary>A logger as the game adds them (LogManager.addLogger).</summary>
        private class Recorder : ILogger
        {
            private readonly List<(int, Dictionary<string, object>)> _actions;
            public Recorder(List<(int, Dictionary<string, object>)> actions) => _actions = actions;
            public void Init() { }
            public void CustomLog(int actionId, Dictionary<string, object> data = null) => _actions.Add((actionId, data));
        }

        /// <summary>Starts a returning player who has reached the level (held in the level commit key until the start syncs it).</summary>
        protected void StartAt(int level)
        {
            PlayerPrefs.SetInt("LEVEL_COMMIT", level);
            StartProject();
        }

        /// <summary>Presses a shown UI object, as the host's user does ("press NAME").</summary>
        protected void Press(string name)
        {
            var target = Display.Find(name);
            Assert.True(target != null, "Nothing shown is called " + name);
            EngineLoop.Click(target);
            EngineLoop.Frame();
        }

        /// <summary>The open popup of the type, once it has started.</summary>
        protected T Opened<T>() where T : BasePopup
        {
            Assert.True(Popups.IsOpen<T>(), typeof(T).Name + " is not open");
            EngineLoop.Frame();
            return Popups.GetActivePopup<T>();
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
