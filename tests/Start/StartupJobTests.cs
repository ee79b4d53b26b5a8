/*
 * Runs the startup jobs one at a time in the test host. These are the project context and its
 * services, the session count and the asset suffix per screen, push registration, the loading
 * screen without a server, scenes opened directly, and the 1.2.0 save patch on an older player's
 * data. Most tests start the project without a scene and then load one scene to drive a single
 * step.
 */
using System.IO;
using System.Linq;
using Backend;
using Calnero.AssetBundles.ConditionalLoader;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Start
{
    /// <summary>The startup jobs (S): the project context, the loading screen, the scenes opened directly, the start's handlers.</summary>
    public class StartupJobTests : GameTest
    {
        /// <summary>The host's start without a scene: its scenes registered and the project context made.</summary>
        private static void StartProject()
        {
            Scenes.RegisterAll();
            Project.Start();
        }

        /// <summary>
        /// Resolves from the running project context, which is available once StartProject has run.
        /// </summary>
        private static T Of<T>() => (T)Zenject.ProjectContext.Instance.Container.Resolve(typeof(T));

        private static void Load(string scene, System.Func<bool> ready)
        {
            SceneManager.LoadScene(scene);
            // Fails the test when ready does not hold within the limit of 10 given to RunUntil.
            Assert.True(EngineLoop.RunUntil(ready, 10));
        }

        // S1, S19
        [Fact]
        public void TheProjectContextMakesItsServicesAtOnceCountsTheSessionAndPicksTheScreensAssets()
        {
            // The first start on a 480 by 800 screen counts session 1 and picks sd assets. The
            // start after EngineLoop.Reset on the same data path counts session 2 and picks hd.
            Screen.SetResolution(480, 800, true);
            StartProject();
            // Nothing has asked for them: they are made NonLazy.
            Assert.NotNull(Object.FindObjectOfType<VersionUpdater>());
            Assert.NotNull(Object.FindObjectOfType<DiskFullListener>());
            Assert.NotNull(Object.FindObjectOfType<CheatActivateListener>());
            Assert.Equal(1, SessionCounter.Instance.CurrentSessionIndex);
            Assert.Equal("sd", Of<AssetBundleManagerSettings>().AssetResolutionSuffix);

            EngineLoop.Reset(DataPath);
            StartProject();
            Assert.Equal(2, SessionCounter.Instance.CurrentSessionIndex);
            Assert.Equal("hd", Of<AssetBundleManagerSettings>().AssetResolutionSuffix);
        }

        // S4
        [Fact]
        public void ReadDataRegistersPushWithTheServersPostSwitchAndStartsTheMessageSync()
        {
            // The server's playerPushEnabled setting of false reaches the push service as
            // PostAvailable false.
            GameServer.SetSetting("playerPushEnabled", "false");
            StartProject();
            SceneManager.LoadScene(Scenes.PreLoader);
            // Once MessageManager is ready, the push service has been registered, with the app id
            // and the icon names checked below.
            Assert.True(EngineLoop.RunUntil(() => Of<MessageManager>().IsReady(), 10));

            Assert.Equal("YOUR_ONESIGNAL_APP_ID", Device.PushService.AppId);
            Assert.False(Device.PushService.PostAvailable);
            Assert.Equal(new[] { "notification_icon_small", "notification_icon_big" }, new[] { Device.PushService.SmallIcon, Device.PushService.LargeIcon });
        }

        // S18
        [Fact]
        public void WithoutTheServerTheLoadingScreenSaysSoAndATapOutsideQuits()
        {
            GameServer.Reachable = false;
            StartProject();
            var popups = Of<PopupManager>();
            // With the server unreachable, the PreLoader scene opens NoConnectionPopup. Tapping
            // its background blocker quits, and no play button is shown.
            Load(Scenes.PreLoader, popups.IsOpen<NoConnectionPopup>);
            EngineLoop.Frame();

            EngineLoop.Click(Object.FindObjectOfType<BackgroundBlocker>().gameObject);
            Assert.True(EngineLoop.QuitRequested);
            Assert.False(Display.Find("Preloader/playButton") != null);
        }

        // S7 (b)
        [Fact]
        public void Match3SceneOpenedDirectlyPlaysTheLevelToLoad()
        {
            StartProject();
            var levels = Of<LevelManager>();
            Assert.True(EngineLoop.RunUntil(levels.IsReady, 10));
            // levelToLoad is set only after LevelManager is ready, and the Match3 scene opened
            // directly plays that level.
            levels.levelToLoad = 3;

            Load(Scenes.Match3, () => LevelManager.Instance.currentLevel != null);
            Assert.Equal(3, LevelManager.Instance.currentLevelNo);
            // Level 3's portal round its gap.
            Assert.NotEmpty(LevelManager.Instance.currentLevelData.portals);
        }

        // S8
        [Fact]
        public void LevelTestMapGivesEndlessLivesNoCoinsAndMovesOnAfterFifteenTries()
        {
            StartGame();
            var tracker = Get<Match3ResultTracker>();
            var inventory = Get<InventoryManager>();
            // Coins and fifteen tries are set up first so the test map's effect shows: coins drop
            // to zero, the level moves on to 2 and the try count resets.
            inventory.Process(new ExchangeData(ExchangeType.Score, (int)ScoreType.Coin, 500));
            for (var i = 0; i < 15; i++) tracker.IncreaseTryCount();

            Get<LoadingManager>().Load(Scenes.LevelTestMap);
            // Loading is finished when the test map is the only loaded scene.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.sceneCount == 1 && SceneManager.GetActiveScene().name == Scenes.LevelTestMap, 10));
            // Endless lives are checked against 2592000 seconds, and the range allows up to five
            // seconds already spent.
            Assert.InRange(Get<LifeManager>().GetLimitlessRemainTime(), 2592000 - 5, 2592000);
            Assert.Equal(0, inventory.GetValue(ExchangeType.Score, (int)ScoreType.Coin));
            Assert.Equal(2, Get<MockScoreManager>().GetLevel());
            Assert.Equal(0, tracker.GetTryCount());

            Program.Run("press PlayButton");
            Assert.True(Get<PopupManager>().IsOpen<LevelEnterPopup>());
        }

        // S9
        [Fact]
        public void CutsceneEditorSceneLoadsEveryAreaWithItsItemsAndLocators()
        {
            StartProject();
            Load(Scenes.CutsceneEditor, () => GameObject.Find("Area_1") != null);
            // The map item found carries id 1, and Area_1's locators are loaded beside it.
            Assert.Equal(1, Object.FindObjectOfType<MapItemBase>().VisualController.GetItemData().id);
            Assert.NotNull(GameObject.Find("Area_1_Locators"));
        }

        /// <summary>A player the server knows with quest 29 done and a past payment (saved before 1.2.0), as the 1.2.0 save patch finds it.</summary>
        private static void PlayerOfAnOlderVersion()
        {
            // Creates the user and puts the Quests and Common sections in one server session, with
            // quest 29 completed and a TotalPayment in Common.
            FluxManager.ChangeFluxUniqueIdentifier("player");
            GameServer.CreateUser("player");
            var session = GameServer.StartSession("player");
            GameServer.PutSection("player", session, "Quests", "{\"CompletedQuests\":{\"29\":4}}", 0);
            GameServer.PutSection("player", session, "Common", "{\"Level\":5,\"TotalPayment\":3}", 1);
        }

        private static FluxPaymentData PatchedPayment()
        {
            StartProject();
            // The patch is finished when the stored VersionUpdater.Version reads 1.2.0, and only
            // then is the payment data read.
            Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetString("VersionUpdater.Version") == "1.2.0", 10));
            return Of<DataManager>().GetFluxData<FluxPaymentData>("Payment");
        }

        // S12: a device that kept no waiting orders.
        [Fact]
        public void TheSavePatchOf120UnlocksTheAreaOfADoneQuestAndCountsThePaidStarterPack()
        {
            PlayerOfAnOlderVersion();
            var payment = PatchedPayment();
            // Quest 29 being done unlocks area 1, and the past payment counts as one starter pack
            // bought.
            Assert.Equal(new[] { 1 }, Of<DataManager>().GetFluxData<FluxUnlockData>("Unlock").Area);
            Assert.Equal(1, payment.PackageBuyCounts["starter"]);
            Assert.Empty(payment.PaymentWaitingOrders);
        }

        // S12: the device's waiting orders move into the saved payment data.
        [Fact]
        public void TheSavePatchOf120MovesTheDevicesWaitingOrders()
        {
            PlayerOfAnOlderVersion();
            Directory.CreateDirectory(Path.Combine(DataPath, "XML"));
            // A waitingOrders file under XML in the device data, keyed 7 with status 2 and order
            // id 123, moves into PaymentWaitingOrders under the same key.
            File.WriteAllText(Path.Combine(DataPath, "XML", "waitingOrders"), "{\"7\":{\"status\":2,\"orderId\":123}}");
            var order = PatchedPayment().PaymentWaitingOrders["7"];
            Assert.Equal(new[] { 123, 2 }, new[] { order.OrderId, order.Status });
        }
    }
}
