using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using PuzzleCafe.Installer;
using UnityEngine;
using Xunit;
using Zenject;

namespace Tests.Economy
{
    /// <summary>Starts a project context with the economy's lines of the project installers and wires the handlers as Preloader does.</summary>
    public abstract class EconomyTest : EngineTest
    {
        /// <summary>The lines of TorrerenInstaller and ProjectInstaller these tests run through, on top of FluxInstaller.</summary>
        public class EconomyInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Install<FluxInstaller>();
                Container.Bind<InventoryManager>().FromMethod(SingletonComponent<InventoryManager>.Inject).AsSingle().NonLazy();
                Container.Bind<ExchangeManager>().FromMethod(SingletonComponent<ExchangeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<TimeManager>().FromMethod(SingletonComponent<TimeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<IPaymentHandler>().To<PaymentHandler>().AsSingle();
                Container.Bind<FluxPaymentManager>().FromMethod(SingletonComponent<FluxPaymentManager>.Inject).AsSingle().NonLazy();
                Container.Bind<ScoreExchangeHandler>().FromNew().AsSingle();
                Container.Bind<UnlimitedLifeExchangeHandler>().FromNew().AsSingle();
                Container.Bind<BoosterExchangeHandler>().FromNew().AsSingle();
                Container.Bind<MockScoreManager>().FromMethod(SingletonComponent<MockScoreManager>.Inject).AsSingle().NonLazy();
                Container.Bind<PopupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.Bind<PaymentListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.Bind<LifeManager>().FromMethod(SingletonComponent<LifeManager>.Inject).AsSingle().NonLazy();
            }
        }

        private static readonly Type[] Popups = { typeof(PaymentSuccessPopup), typeof(PaymentFailPopup) };

        protected DiContainer Container { get; private set; }
        protected InventoryManager Inventory => Get<InventoryManager>();
        protected ExchangeManager Exchange => Get<ExchangeManager>();
        protected LifeManager Lives => Get<LifeManager>();

        protected T Get<T>() => (T)Container.Resolve(typeof(T));

        /// <summary>Starts the project, wires the handlers as Preloader.PrepareParameters does and runs until the life manager is ready.</summary>
        protected void StartProject()
        {
            var canvas = new GameObject(PopupManager.DefaultCanvasName, typeof(RectTransform), typeof(Canvas));
            new GameObject("PopupContainer", typeof(RectTransform)).transform.SetParent(canvas.transform, false);
            var gameObject = new GameObject("ProjectContext");
            gameObject.SetActive(false);
            var context = gameObject.AddComponent<ProjectContext>();
            context.Installers = new List<MonoInstaller> { gameObject.AddComponent<EconomyInstaller>() };
            var collection = EngineLoop.CreateAsset<PopupPrefabsCollection>(c => Set(c, "PopupPrefabs",
                Popups.Select(t => (BasePopup)EngineLoop.CreatePrefab(t.Name, t).GetComponent(t)).ToList()));
            context.ScriptableObjectInstallers = new List<ScriptableObjectInstaller>
            {
                EngineLoop.CreateAsset<PopupCollectionInstaller>(i => Set(i, "PopupCollection", collection))
            };
            gameObject.SetActive(true);
            Container = context.Container;

            Exchange.AddHandler(Get<ScoreExchangeHandler>());
            Exchange.AddHandler(Get<BoosterExchangeHandler>());
            Exchange.AddHandler(Get<UnlimitedLifeExchangeHandler>());
            Inventory.AddHandler((IInventoryHandler)Activator.CreateInstance(typeof(LevelGetter).Assembly.GetType("ScoreInventoryHandler")));
            Inventory.AddHandler((IInventoryHandler)Activator.CreateInstance(typeof(LevelGetter).Assembly.GetType("BoosterInventoryHandler")));
            Inventory.levelGetter = new LevelGetter();
            Assert.True(EngineLoop.RunUntil(() => Lives.IsReady() && Get<FluxPaymentManager>().IsReady(), 10));
        }

        /// <summary>Quits and starts again on the same device and server.</summary>
        protected void Restart()
        {
            EngineLoop.Reset(DataPath);
            StartProject();
        }

        protected int Coins => Inventory.GetValue(ExchangeType.Score, ScoreType.Coin);

        protected static ExchangeData Score(ScoreType type, int value) => new ExchangeData(ExchangeType.Score, (int)type, value);

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
