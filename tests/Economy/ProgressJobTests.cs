/*
 * Saves progress in one run and reads it after Restart, which starts again on the same device and
 * server. The level travels through the LEVEL_COMMIT key. An unlocked booster, a finished
 * tutorial, an unlocked and chosen skin, and a match result must all come back as well.
 */
using System.Linq;
using com.calnero.puzzlecafe;
using FluxCore.DataGenerator;
using Match3;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E24: the player's progress and unlocks are saved and read back at the next start.</summary>
    public class ProgressJobTests : EconomyTest
    {
        [Fact]
        public void TheLevelWaitsInItsCommitKeyUntilTheNextStartAndUnlocksTutorialsSkinsAndResultsAreKept()
        {
            StartAt(3);
            var score = Get<MockScoreManager>();
            // The key written by StartAt is gone once the start has synced it.
            Assert.False(PlayerPrefs.HasKey("LEVEL_COMMIT"));
            score.IncreaseAndCommitLevel();
            score.IncreaseAndCommitLevel();
            // Two commits raise level 3 to 5 in the key only; the saved Common data keeps level 3
            // until the next start.
            Assert.Equal(5, PlayerPrefs.GetInt("LEVEL_COMMIT"));
            Assert.Equal(3, Get<DataManager>().GetFluxData<FluxCommonData>("Common").Level);
            Get<UnlockManager>().Unlock(UnlockType.Booster, (int)BoosterType.Rainbow);
            Get<TutorialManager>().CompleteTutorial(TutorialDataType.HammerTutorial);
            Get<SkinInfoManager>().UnlockSkin(1, 1);
            Get<SkinInfoManager>().SetSkinSelected(1, 1);
            Get<Match3ResultTracker>().OnMatch3End(true, 2, 10);

            Restart();
            // The next start takes level 5 from the key and removes the key again.
            Assert.Equal(5, Get<MockScoreManager>().GetLevel());
            Assert.False(PlayerPrefs.HasKey("LEVEL_COMMIT"));
            Assert.True(Get<UnlockManager>().IsUnlocked(UnlockType.Booster, (int)BoosterType.Rainbow));
            Assert.True(Get<TutorialManager>().IsTutorialComplete(TutorialDataType.HammerTutorial));
            Assert.True(Get<SkinInfoManager>().IsSkinUnlocked(1, 1));
            Assert.Equal(1, Get<SkinInfoManager>().GetSelectedSkin(1));
            Assert.True(Get<Match3ResultTracker>().GetAllResults().Single().isWin);
        }
    }
}
