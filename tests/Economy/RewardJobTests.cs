/*
 * Plays the spin wheel, the jackpot and the comeback reward through the HUD and popups. Each test
 * compares the saved inventory (SavedCoins) with the coins the HUD counts (Coins). A prize is
 * saved at once but reaches Coins only after its reward popup is tapped.
 */
using System;
using Backend;
using FluxCore.DataGenerator;
using System.Linq;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E8, E9: the spin wheel and its jackpot, and the comeback reward.</summary>
    public class RewardJobTests : EconomyTest
    {
        /// <summary>
        /// Reads the coin entry, key "1", of the saved Inventory data, or 0 when there is none.
        /// </summary>
        private int SavedCoins => Get<DataManager>().GetFluxData<FluxInventoryData>("Inventory").Score.TryGetValue("1", out var coins) ? coins : 0;

        [Fact]
        public void TheWheelTurnsOnceEvery12HoursAndItsPrizeFliesToTheHud()
        {
            StartAt(5);
            Press("Hud/SpinReadyButton");
            var wheel = Opened<SpinPopup>().GetComponentInChildren<SpinWheel>();
            // The wheel starts after a second: the cooldown runs and the prize (the boosters of the jackpot are locked: 100 coins) is kept.
            EngineLoop.RunSeconds(1.2f);
            Assert.Null(Display.Find("Hud/SpinReadyButton"));
            // 43190–43200: the 43200 s (12 h) cooldown began about a second earlier.
            Assert.InRange(Get<SpinManager>().GetRemainingTime(), 43190, 43200);
            Assert.Equal(100, SavedCoins);
            Assert.Equal(0, Coins);
            Assert.Contains(Actions, a => a.Id == 200003);

            Press("SpinPopup/StopButton");
            // RunUntil returns false if the reward popup has not opened within 15 s, which fails
            // the test.
            Assert.True(EngineLoop.RunUntil(Popups.IsOpen<SpinRewardPopup>, 15));
            // It lands on the prize's slice (up to 10 degrees off its middle).
            Assert.InRange(Mathf.DeltaAngle(wheel.transform.eulerAngles.z, 0), -11, 11);
            // Tapping the reward popup and waiting a second is what moves the saved 100 coins onto
            // Coins.
            Press("SpinRewardPopup");
            EngineLoop.RunSeconds(1);
            Assert.Equal(100, Coins);
            Assert.False(Popups.IsOpen<SpinPopup>());
        }

        [Fact]
        public void OnceItsBoostersUnlockTheJackpotCanBeWonAndItsFiveRewardsFlyToTheHud()
        {
            StartAt(13);
            foreach (var booster in new[] { BoosterType.BombAndFirework, BoosterType.DoublePlanes, BoosterType.Rainbow })
            {
                // All three jackpot boosters must be unlocked before the jackpot can be won.
                Get<UnlockManager>().Unlock(UnlockType.Booster, (int)booster);
            }

            // The spin cheat takes the coins off the wheel.
            var cheat = new CheatSpinReward();
            // The cheat is created by hand, so the container injects it before Prepare and
            // ApplyCheat run.
            Container.Inject(cheat);
            cheat.Prepare();
            cheat.SetIntArgument("Coins", 0);
            cheat.ApplyCheat();

            Press("Hud/SpinReadyButton");
            EngineLoop.RunSeconds(1.2f);
            Press("SpinPopup/StopButton");
            Assert.True(EngineLoop.RunUntil(Popups.IsOpen<JackpotPopup>, 15));
            EngineLoop.Frame();
            Assert.False(Popups.IsOpen<SpinPopup>());
            // The labels of the five reward items as FindObjectsOfType returns them; once tapped,
            // they are removed and their rewards credited.
            Assert.Equal(new[] { "x1000", "x1", "x1", "x1", "x3600" }, Object.FindObjectsOfType<SpinRewardItem>().Select(i => i.GetComponentInChildren<Text>(true).text));
            Press("JackpotPopup");
            EngineLoop.RunSeconds(1);
            Assert.Empty(Object.FindObjectsOfType<SpinRewardItem>());
            Assert.Equal(1000, Coins);
            Assert.Equal(1, Inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));
            // The jackpot also turns on limitless lives.
            Assert.True(Lives.IsLimitless);
        }

        [Fact]
        public void AfterAWeekAwayThePlayerIsGiven1000CoinsOnce()
        {
            StartAt(2);
            // Each visit starts the week again.
            GameServer.SetTimeOffset(TimeSpan.FromHours(167));
            Restart();
            Assert.False(Popups.IsOpen<ComebackPopup>());
            // 167 h is an hour short of a week, so no popup appears. 167 + 168 = 335 h is exactly
            // 168 h after that last visit, so the popup shows.
            GameServer.SetTimeOffset(TimeSpan.FromHours(167 + 168));
            Restart();

            Opened<ComebackPopup>();
            Assert.Equal("1000", Display.Find("ComebackPopup/CoinNumber").GetComponent<Text>().text);
            Press("ComebackPopup/ClaimButton");
            Assert.Equal(1000, Coins);
            Assert.Contains(Actions, a => a.Id == 400000);
            Assert.False(Popups.IsOpen<ComebackPopup>());
            // A third start after claiming shows nothing, because the reward is given once.
            Restart();
            Assert.False(Popups.IsOpen<ComebackPopup>());
        }
    }
}
