/*
 * Exercises two conditions that stop saving: a shrunken disk buffer, which stops local writes, and
 * a second server session of the same player, which stops uploads.
 */
using System.IO;
using Backend;
using FluxCore;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class ListenerTests : FrameworkTest
    {
        [Fact]
        public void UsedUpDiskBufferTurnsSavingToDiskOff()
        {
            var dataManager = StartWithData();
            var popups = Get<PopupManager>(Container);
            var savedFile = Path.Combine(DataPath, "flux_data.json");
            dataManager.SyncFluxData("Common", new FluxCommonData { Level = 2 });
            // The file stores each section as an escaped JSON string, hence the backslash-quoted
            // match.
            Assert.Contains("\\\"Level\\\":2", File.ReadAllText(savedFile));

            // The disk filled up: the game gave half of its buffer back to go on saving.
            for (var i = DiskUtils.AllocatedBlockCount() / 2; i > 0; i--) DiskUtils.FreeBlock();
            // One frame lets the freed blocks be noticed before the popup is checked.
            EngineLoop.Frame();

            Assert.True(popups.IsOpen<DiskFullPopup>());
            dataManager.SyncFluxData("Common", new FluxCommonData { Level = 3 });
            Assert.DoesNotContain("\\\"Level\\\":3", File.ReadAllText(savedFile));
        }

        [Fact]
        public void SecondSessionOfThePlayerStopsThisOneFromSaving()
        {
            var dataManager = StartWithData();
            var userId = FluxManager.Instance.GetFluxAppUID();
            dataManager.SyncFluxData("Common", new FluxCommonData { Level = 2 }, true);

            GameServer.StartSession(userId);
            // Six seconds of frames let the other session be detected; the sync after the popup
            // then never reaches the server.
            EngineLoop.RunSeconds(6);

            Assert.True(Get<PopupManager>(Container).IsOpen<MultipleSessionPopup>());
            dataManager.SyncFluxData("Common", new FluxCommonData { Level = 3 }, true);
            // A new player's server data starts at revision 1; only the first sync went.
            Assert.Equal(2, GameServer.GetSections(userId)["Common"].Revision);
        }
    }
}
