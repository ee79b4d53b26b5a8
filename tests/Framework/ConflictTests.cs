/*
 * Drives the offline conflict handling through the PreLoader scene against the test GameServer.
 * Each test seeds a disagreement between device and server, either a device bound to another
 * player or a newer server save beside unsent local changes. It then starts the project, waits for
 * the popup, answers it, and restarts on the same device data to check what was loaded. The
 * constructor and Dispose turn the static Preloader.CanShowConflictPopup on and back off, so the
 * flag does not carry over to other tests in the process.
 */
using System.Collections.Generic;
using System.Linq;
using Backend;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Framework
{
    /// <summary>OfflineConflictResolver: the player's id or data on the device and on the server disagree.</summary>
    public class ConflictTests : FrameworkTest, System.IDisposable
    {
        public ConflictTests()
        {
            // As after the Preloader has shown the main scene.
            Preloader.CanShowConflictPopup = true;
        }

        /// <summary>
        /// This hides the base Dispose with new; because the class lists IDisposable again, xUnit's
        /// call through the interface lands here, and the base cleanup still runs afterwards.
        /// </summary>
        public new void Dispose()
        {
            Preloader.CanShowConflictPopup = false;
            base.Dispose();
        }

        /// <summary>
        /// StartProject sets Container, so the popup manager resolved here belongs to the project
        /// that the PreLoader scene then runs in.
        /// </summary>
        private PopupManager StartInPreloader()
        {
            StartProject();
            SceneManager.LoadScene("PreLoader");
            return Get<PopupManager>(Container);
        }

        [Fact]
        public void DeviceKnownToTheServerAsAnotherPlayerRestartsAsThatPlayer()
        {
            var serverPlayer = GameServer.CreateUser().Id;
            GameServer.BindDevice(SystemInfo.deviceUniqueIdentifier, serverPlayer);
            // The locally saved user id is a second, different fresh user, so the device's own id
            // and the server's binding of this device disagree.
            PlayerPrefs.SetString("FluxAppUserID", GameServer.CreateUser().Id);

            var popups = StartInPreloader();
            Assert.True(EngineLoop.RunUntil(popups.IsOpen<ConfirmationPopup>, 10));
            // Asked on the loading screen, before the cafe is shown.
            Assert.Equal("PreLoader", SceneManager.GetActiveScene().name);
            EngineLoop.Frame();
            EngineLoop.Click(popups.GetActivePopup<ConfirmationPopup>().oneButtonModeAccept.gameObject);
            // Accepting only requests a quit; Restart then resets the engine on the same DataPath,
            // standing in for the relaunch.
            Assert.True(EngineLoop.QuitRequested);

            Restart();
            Assert.True(EngineLoop.RunUntil(Get<FluxManager>(Container).IsReady, 10));
            Assert.Equal(serverPlayer, FluxManager.Instance.GetFluxAppUID());
        }

        [Fact]
        public void PlayerWhoTakesTheServersDataGetsItAfterTheRestart()
        {
            var dataManager = StartWithData();
            var userId = FluxManager.Instance.GetFluxAppUID();
            // The currency key is the Gold enum value as a string; this first sync passes true, so
            // the server holds these 100 coins.
            var coins = new Dictionary<string, int> { { ((int)FluxCore.Constants.FluxMonetize.Gold).ToString(), 100 } };
            dataManager.SyncFluxData("Inventory", new FluxInventoryData { Score = coins }, true);
            // With sending off, the level 5 and the 300 coins below stay on the device only.
            dataManager.enableSendData = false;
            dataManager.SyncFluxData("Common", new FluxCommonData { Level = 5 });
            // Coins won meanwhile, which the server never got: not in conflict, yet not the server's data.
            dataManager.SyncFluxData("Inventory", new FluxInventoryData { Score = new Dictionary<string, int> { { coins.Keys.Single(), 300 } } });
            // Meanwhile another device saves level 9.
            GameServer.PutSection(userId, GameServer.StartSession(userId), "Common", "{\"Level\":9}", 1);

            EngineLoop.Reset(DataPath);
            var popups = StartInPreloader();
            Assert.True(EngineLoop.RunUntil(popups.IsOpen<LoadDataSelectionPopup>, 10));
            EngineLoop.Frame();
            var choice = popups.GetActivePopup<LoadDataSelectionPopup>();
            // Local 5 against remote 9 shows that the popup compares the device's unsent Common
            // section with the server's.
            Assert.Equal(new[] { "5", "9" }, new[] { Text(choice, "LocalLevel"), Text(choice, "RemoteLevel") });
            Field<UnityEngine.UI.Toggle>(choice, "RemoteToggle").isOn = true;
            EngineLoop.Click(Field<UnityEngine.UI.Button>(choice, "ChooseButton").gameObject);
            EngineLoop.Frame();
            // The confirmation is left unanswered; the restart below still loads the server's
            // data, so the choice already took effect.
            Assert.True(popups.IsOpen<ConfirmationPopup>());

            Restart();
            dataManager = Get<DataManager>(Container);
            Assert.True(EngineLoop.RunUntil(dataManager.IsReady, 10));
            Assert.Equal(9, dataManager.GetFluxData<FluxCommonData>("Common").Level);
            Assert.Equal(coins, dataManager.GetFluxData<FluxInventoryData>("Inventory").Score);
            // Revision 2 is the other device's put over the starting revision, so taking the
            // server's data wrote nothing new to Common.
            Assert.Equal(2, GameServer.GetSections(userId)["Common"].Revision);
        }

        private static string Text(object popup, string field) => Field<UnityEngine.UI.Text>(popup, field).text;

        /// <summary>
        /// Reads a private instance field by name; an absent field makes GetField return null and
        /// GetValue throw NullReferenceException.
        /// </summary>
        private static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }
}
