using System;
using Backend;
using FluxCore.DataGenerator;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E8, E9: the spin wheel and the comeback reward.</summary>
    public class RewardJobTests : EconomyTest
    {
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
            Assert.InRange(Get<SpinManager>().GetRemainingTime(), 43190, 43200);
            Assert.Equal(100, SavedCoins);
            Assert.Equal(0, Coins);
            Assert.Contains(Actions, a => a.Id == 200003);

            Press("SpinPopup/StopButton");
            Assert.True(EngineLoop.RunUntil(Popups.IsOpen<SpinRewardPopup>, 15));
            // It lands on the prize's slice (up to 10 degrees off its middle).
            Assert.InRange(Mathf.DeltaAngle(wheel.transform.eulerAngles.z, 0), -11, 11);
            Press("SpinRewardPopup");
            EngineLoop.RunSeconds(1);
            Assert.Equal(100, Coins);
            Assert.False(Popups.IsOpen<SpinPopup>());
        }

        [Fact]
        public void AfterAWeekAwayThePlayerIsGiven1000CoinsOnce()
        {
            StartAt(2);
            // Each visit starts the week again.
            GameServer.SetTimeOffset(TimeSpan.FromHours(167));
            Restart();
            Assert.False(Popups.IsOpen<ComebackPopup>());
            GameServer.SetTimeOffset(TimeSpan.FromHours(167 + 168));
            Restart();

            var popup = Opened<ComebackPopup>();
            Assert.Equal("1000", Display.Find("ComebackPopup/CoinNumber").GetComponent<Text>().text);
            Press("ComebackPopup/ClaimButton");
            Assert.Equal(1000, Coins);
            Assert.Contains(Actions, a => a.Id == 400000);
            Assert.False(Popups.IsOpen<ComebackPopup>());
            Restart();
            Assert.False(Popups.IsOpen<ComebackPopup>());
        }
    }
}
