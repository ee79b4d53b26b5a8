using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using Host;
using PuzzleCafe.Installer;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Economy
{
    /// <summary>Starts a project context with the economy's lines of the project installers and wires the handlers as Preloader does.</summary>
    public abstract class EconomyTest : EngineTest
    {
        /// <summary>FluxInstaller, TorrerenInstaller and the lines of ProjectInstaller these tests run through.</summary>
        public class EconomyInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Install<FluxInstaller>();
                Install<TorrerenInstaller>();
                Container.Bind<ScoreExchangeHandler>().FromNew().AsSingle();
                Container.Bind<UnlimitedLifeExchangeHandler>().FromNew().AsSingle();
                Container.Bind<BoosterExchangeHandler>().FromNew().AsSingle();
                Container.Bind<MockScoreManager>().FromMethod(SingletonComponent<MockScoreManager>.Inject).AsSingle().NonLazy();
                Container.Bind<PopupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.Bind<PaymentListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.Bind<LifeManager>().FromMethod(SingletonComponent<LifeManager>.Inject).AsSingle().NonLazy();
                // MainSceneInstaller's.
                Container.Bind<SceneResourceHolder>().FromMethod(SingletonComponent<SceneResourceHolder>.Inject).AsSingle().NonLazy();
            }
        }

        protected DiContainer Container { get; private set; }
        protected InventoryManager Inventory => Get<InventoryManager>();
        protected ExchangeManager Exchange => Get<ExchangeManager>();
        protected LifeManager Lives => Get<LifeManager>();

        protected T Get<T>() => (T)Container.Resolve(typeof(T));

        /// <summary>Starts the project, wires the handlers as Preloader.PrepareParameters does and runs until the life manager is ready.</summary>
        protected void StartProject()
        {
            Scenes.MainCanvas();
            Container = Project.Start(typeof(EconomyInstaller), typeof(AssetBundleInstaller));

            Exchange.AddHandler(Get<ScoreExchangeHandler>());
            Exchange.AddHandler(Get<BoosterExchangeHandler>());
            Exchange.AddHandler(Get<UnlimitedLifeExchangeHandler>());
            Inventory.AddHandler((IInventoryHandler)Activator.CreateInstance(typeof(LevelGetter).Assembly.GetType("ScoreInventoryHandler")));
            Inventory.AddHandler((IInventoryHandler)Activator.CreateInstance(typeof(LevelGetter).Assembly.GetType("BoosterInventoryHandler")));
            Inventory.levelGetter = new LevelGetter();
            Assert.True(EngineLoop.RunUntil(() => Lives.IsReady() && Get<FluxPaymentManager>().IsReady(), 10));
        }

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
