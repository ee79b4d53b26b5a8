using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Backend;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using PuzzleCafe.Installer;
using SignIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Tests.Social
{
    /// <summary>
    /// Players on devices of their own (data paths) sharing one game server; the vendor signs a device in
    /// as the local user the test names. The managers are bound as ProjectInstaller and TorrerenInstaller
    /// bind them and wired as Preloader wires them.
    /// </summary>
    public abstract class SocialTest : EngineTest, IDisposable
    {
        public class SocialInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Install<FluxInstaller>();
                Container.Bind<InventoryManager>().FromMethod(SingletonComponent<InventoryManager>.Inject).AsSingle().NonLazy();
                Container.Bind<ExchangeManager>().FromMethod(SingletonComponent<ExchangeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<GameConfigurationManager>().FromMethod(SingletonComponent<GameConfigurationManager>.Inject).AsSingle().NonLazy();
                Container.Bind<SocialApiManager>().FromMethod(SingletonComponent<SocialApiManager>.Inject).AsSingle().NonLazy();
                Container.Bind<TimeManager>().FromMethod(SingletonComponent<TimeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<ScoreExchangeHandler>().FromNew().AsSingle();
                Container.Bind<UnlimitedLifeExchangeHandler>().FromNew().AsSingle();
                Container.Bind<MockScoreManager>().FromMethod(SingletonComponent<MockScoreManager>.Inject).AsSingle().NonLazy();
                Container.Bind<PopupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.Bind<LifeManager>().FromMethod(SingletonComponent<LifeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<BadgeManager>().FromMethod(SingletonComponent<BadgeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<MessageManager>().FromMethod(SingletonComponent<MessageManager>.Inject).AsSingle().NonLazy();
                Container.Bind<FriendManager>().FromMethod(SingletonComponent<FriendManager>.Inject).AsSingle().NonLazy();
                Container.Bind<SocialInteractionManager>().FromMethod(SingletonComponent<SocialInteractionManager>.Inject).AsSingle().NonLazy();
            }
        }

        private static readonly Type[] Popups = { typeof(ConfirmationPopup), typeof(ConnectionFailPopup), typeof(DataSelectionPopup), typeof(LifeFullPopup) };

        protected DiContainer Container { get; private set; }
        protected T Get<T>() => (T)Container.Resolve(typeof(T));
        protected SocialInteractionManager Gifts => Get<SocialInteractionManager>();
        protected PopupManager Popup => Get<PopupManager>();
        protected SocialApi Facebook => Get<SocialApiManager>().getSocialApi(VendorType.Facebook);

        protected SocialTest()
        {
            Environment.SetEnvironmentVariable(GameServer.FolderVariable, Path.Combine(DataPath, "server"));
        }

        public new void Dispose()
        {
            base.Dispose();
            Environment.SetEnvironmentVariable(GameServer.FolderVariable, null);
            Environment.SetEnvironmentVariable(SignInService.UserVariable, null);
        }

        /// <summary>Starts the game on player's device (player's id saved there) until the gifts are read; signIn: the account the vendor signs in.</summary>
        protected void StartAs(string player, string signIn = null)
        {
            EngineLoop.Reset(Path.Combine(DataPath, player));
            PlayerPrefs.SetString("FluxAppUserID", player);
            SignInAs(signIn);
            var canvas = new GameObject(PopupManager.DefaultCanvasName, typeof(RectTransform), typeof(Canvas));
            new GameObject("PopupContainer", typeof(RectTransform)).transform.SetParent(canvas.transform, false);
            var gameObject = new GameObject("ProjectContext");
            gameObject.SetActive(false);
            var context = gameObject.AddComponent<ProjectContext>();
            context.Installers = new List<MonoInstaller> { gameObject.AddComponent<SocialInstaller>(), gameObject.AddComponent<AssetBundleInstaller>() };
            var collection = EngineLoop.CreateAsset<PopupPrefabsCollection>(c => Set(c, "PopupPrefabs",
                Popups.Select(t => (BasePopup)EngineLoop.CreatePrefab(t.Name, t).GetComponent(t)).ToList()));
            context.ScriptableObjectInstallers = new List<ScriptableObjectInstaller>
            {
                EngineLoop.CreateAsset<PopupCollectionInstaller>(i => Set(i, "PopupCollection", collection))
            };
            gameObject.SetActive(true);
            Container = context.Container;

            // As Preloader.PrepareParameters, then OnDataManagerReady.
            Get<SocialApiManager>().AllowCreate = false;
            Get<SocialApiManager>().AddDelegate(new VendorController(new VendorHandler(Popup, Get<InventoryManager>(), Get<GameConfigurationManager>()), true));
            Get<ExchangeManager>().AddHandler(Get<ScoreExchangeHandler>());
            Get<ExchangeManager>().AddHandler(Get<UnlimitedLifeExchangeHandler>());
            Get<InventoryManager>().AddHandler((IInventoryHandler)Activator.CreateInstance(typeof(LevelGetter).Assembly.GetType("ScoreInventoryHandler")));
            Get<InventoryManager>().levelGetter = new LevelGetter();
            Assert.True(EngineLoop.RunUntil(Get<DataManager>().IsReady, 10));
            Get<MessageManager>().StartMessageSync();
            Assert.True(EngineLoop.RunUntil(() => Gifts.IsReady() && Get<LifeManager>().IsReady(), 10));
        }

        protected static void SignInAs(string account) => Environment.SetEnvironmentVariable(SignInService.UserVariable, account);

        /// <summary>Presses Connect on a Facebook connection button and waits for the result.</summary>
        protected VendorConnectionButton Connect()
        {
            var button = Show<VendorConnectionButton>(b => b.vendor = VendorType.FacebookGame);
            EngineLoop.Click(Field<Button>(button, "ConnectButton").gameObject);
            EngineLoop.Frames(3);
            return button;
        }

        /// <summary>Each player starts, connects Facebook as the account of its name and saves its level.</summary>
        protected void Players(params (string Name, int Level)[] players)
        {
            foreach (var player in players)
            {
                StartAs(player.Name, player.Name);
                Connect();
                SetLevel(player.Level);
            }
        }

        /// <summary>Saves the player's level, sent at once.</summary>
        protected void SetLevel(int level)
        {
            var common = Get<DataManager>().GetFluxData<FluxCommonData>("Common");
            common.Level = level;
            Get<DataManager>().SyncFluxData("Common", common, true);
        }

        /// <summary>A copy of a prefab made of T with its content, set up by prepare, injected as the game's prefabs are, then started.</summary>
        protected T Show<T>(Action<T> prepare = null) where T : Component
        {
            var instance = UnityEngine.Object.Instantiate(EngineLoop.CreatePrefab(typeof(T).Name, typeof(T))).GetComponent<T>();
            prepare?.Invoke(instance);
            Container.InjectGameObject(instance.gameObject);
            EngineLoop.Frame();
            return instance;
        }

        /// <summary>The open popup T, injected as the game's popup prefabs are.</summary>
        protected T Opened<T>() where T : BasePopup
        {
            var popup = Popup.GetActivePopup<T>();
            Container.InjectGameObject(popup.gameObject);
            return popup;
        }

        protected static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
