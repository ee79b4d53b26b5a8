/*
 * Covers saved-data round trips against the test GameServer. These are a synced Common section
 * read back after a restart and after a reinstall that keeps only the device id, a level-0 section
 * held back by validation, settings taken from the server or their default, and an uncaught
 * exception forwarded to the player's server log.
 */
using System.IO;
using Backend;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class SavedDataTests : FrameworkTest
    {
        [Fact]
        public void SyncedSectionIsReadBackAfterARestartAndAfterAReinstall()
        {
            var dataManager = StartWithData();
            var userId = FluxManager.Instance.GetFluxAppUID();
            var common = dataManager.GetFluxData<FluxCommonData>("Common");
            common.Level = 7;
            common.Name = "Ada";
            // Passing true also sends the section to the server, which the reinstall step relies
            // on once the local files are gone.
            dataManager.SyncFluxData("Common", common, true);

            dataManager = Get<DataManager>(Restart());
            Assert.True(EngineLoop.RunUntil(dataManager.IsReady, 10));
            Assert.Equal(7, dataManager.GetFluxData<FluxCommonData>("Common").Level);

            // A reinstall leaves only the server and the device's id: the device finds its player and data there.
            EngineLoop.Reset(DataPath);
            // Every file but device_id is deleted; that id must survive for the server to map the
            // device back to the same player.
            foreach (var file in Directory.GetFiles(DataPath)) if (Path.GetFileName(file) != "device_id") File.Delete(file);
            dataManager = Get<DataManager>(Restart());
            Assert.True(EngineLoop.RunUntil(dataManager.IsReady, 10));
            Assert.Equal(userId, FluxManager.Instance.GetFluxAppUID());
            Assert.Equal("Ada", dataManager.GetFluxData<FluxCommonData>("Common").Name);
        }

        [Fact]
        public void DataValidationKeepsALevelZeroCommonSectionOffTheServer()
        {
            var dataManager = StartWithData();
            var userId = FluxManager.Instance.GetFluxAppUID();
            var common = dataManager.GetFluxData<FluxCommonData>("Common");
            common.Level = 0;
            dataManager.SyncFluxData("Common", common, true);
            // Revision still 1, the starting one, so the level-0 sync never replaced the server's
            // section.
            Assert.Equal(1, GameServer.GetSections(userId)["Common"].Revision);

            common.Level = 2;
            dataManager.SyncFluxData("Common", common, true);
            // The same object, now at level 2, passes validation and reaches the server.
            Assert.Contains("\"Level\":2", GameServer.GetSections(userId)["Common"].Json);
        }

        [Fact]
        public void SettingComesFromTheServerOrItsDefault()
        {
            GameServer.SetSetting("playerPushEnabled", "false");
            StartWithData();
            Assert.Equal("false", FluxManager.Instance.getSettings("playerPushEnabled", "true"));
            // A key the server never set falls back to the default passed in.
            Assert.Equal("true", FluxManager.Instance.getSettings("FacebookGameEnabled", "true"));
        }

        [Fact]
        public void UncaughtExceptionReachesThePlayersServerLog()
        {
            StartWithData();
            new GameObject("Faulty").AddComponent<Faulty>();
            // Start throws on the first frame; six seconds give the error time to reach the server
            // log.
            EngineLoop.RunSeconds(6);
            Assert.Contains(GameServer.ReadLog(FluxManager.Instance.GetFluxAppUID()), line => line.Contains("broken on purpose"));
        }

        private class Faulty : MonoBehaviour
        {
            private void Start() => throw new System.InvalidOperationException("broken on purpose");
        }
    }
}
