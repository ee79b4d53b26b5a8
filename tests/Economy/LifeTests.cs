using System;
using Backend;
using com.calnero.managers.exchangeManager;
using UnityEngine;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E7: lives come back one per 1200 s, in play and while the program is closed; limitless mode runs on its own timer.</summary>
    public class LifeTests : EconomyTest
    {
        [Fact]
        public void ALifeComesBackEvery1200SecondsAlsoWhileClosed()
        {
            StartProject();
            Lives.GainLife(Lives.GetMaxGainAmount(), 0);
            Lives.SpendLife(4, 100020);
            Assert.Equal(1, Lives.GetLife());

            EngineLoop.FrameTime = 1f;
            EngineLoop.RunSeconds(1199);
            Assert.Equal(1, Lives.GetLife());
            EngineLoop.RunSeconds(3);
            Assert.Equal(2, Lives.GetLife());

            // Closed for 2500 s after that life (the server clock also covers the time played).
            GameServer.SetTimeOffset(TimeSpan.FromSeconds(1202 + 2500));
            Restart();
            Assert.Equal(4, Lives.GetLife());
            Assert.InRange(Lives.GetNextUpdateRemainingTime(), 1090, 1100);
            // The HUD counts down to it.
            EngineLoop.RunSeconds(1);
            Assert.Matches("^18:[0-2][0-9]$", global::Host.Display.Find("Hud/Time").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void LimitlessModeThatRanOutWhileClosedEndsOnStart()
        {
            StartProject();
            Exchange.SubmitExchange(new ExchangeData(ExchangeType.UnlimitedLife, 0, 600));
            Assert.True(Lives.IsLimitless);
            Assert.True(Lives.HasLife());

            GameServer.SetTimeOffset(TimeSpan.FromSeconds(700));
            Restart();
            EngineLoop.Frames(3);
            Assert.False(Lives.IsLimitless);
            Assert.Equal(5, Lives.GetLife());
        }
    }
}
