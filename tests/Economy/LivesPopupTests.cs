using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Economy
{
    /// <summary>E6: at 0 lives the lives popup counts down to the next life and refills them for 900 coins, or opens the bank when the coins are too few.</summary>
    public class LivesPopupTests : EconomyTest
    {
        [Fact]
        public void CountsDownAndRefillsFor900CoinsOrOpensTheBank()
        {
            StartProject();
            // A new player's five lives are spent.
            Lives.SpendLife(5, 0);
            Inventory.Process(Score(ScoreType.Coin, 500));
            var popups = Get<PopupManager>();
            Press("Hud/LifeButton");
            var popup = Opened<LivesPopup>();
            var refill = popup.transform.Find("RefillButton").gameObject;
            Assert.True(refill.activeSelf);
            // The countdown to the next life.
            var time = popup.transform.Find("Time").GetComponent<Text>();
            Assert.Equal("19:59", time.text);
            EngineLoop.RunSeconds(61);
            Assert.Equal("18:58", time.text);

            EngineLoop.Click(refill);
            Assert.True(popups.IsOpen<BankPopup>());
            Assert.Equal(0, Lives.GetLife());
            Assert.Equal(500, Coins);

            // A life comes in and is spent again while the popup is open; one tap still charges once.
            EngineLoop.RunSeconds(19 * 60);
            Assert.Equal(0, Lives.SpendLife(1, 0));
            Inventory.Process(Score(ScoreType.Coin, 1300));
            EngineLoop.Click(refill);
            Assert.Equal(5, Lives.GetLife());
            Assert.Equal(900, Coins);
            Assert.False(popups.IsOpen<LivesPopup>());
        }
    }
}
