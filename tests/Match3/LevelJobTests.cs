using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Match3
{
    /// <summary>The jobs round a level: entering it (P1), its end (P3, P4, P5), leaving it (P6, P7, P17), its settings (P8), its record (P12).</summary>
    public class LevelJobTests : Match3Test
    {
        private int Coins => Get<InventoryManager>().GetValue(ExchangeType.Score, ScoreType.Coin);

        private int Lives => Get<LifeManager>().GetLife();

        private static bool InScene(string scene) => SceneManager.GetActiveScene().name == scene && SceneManager.sceneCount == 1;

        // P3: hard level 4 won with four moves left: each left move turns into a power-up that fires and
        // earns coins (twice on a hard level). A tap shows the rewards, the next takes them (100 coins
        // plus the extra, a star, the life back) home, one level on.
        [Fact]
        public void AWonHardLevelPaysItsCoinsWithTheLeftMovesAndGoesOn()
        {
            PlayLevel(4);
            Swap(2, 3, SquarePosition.Up);

            Assert.True(EngineLoop.RunUntil(() => Shown("LevelSuccessPopup"), 30));
            var extra = TargetManager.Instance.targetsView.extraCoinAmount;
            Assert.Equal(0, Moves);
            Assert.True(extra >= 8 && extra % 2 == 0, "extra coins " + extra + string.Join("\n", Exceptions));
            Program.Run("press LevelSuccessPopup");
            Program.Run("press LevelSuccessPopup");
            Assert.True(EngineLoop.RunUntil(() => InScene(Scenes.Main), 15));

            Assert.Equal(100 + extra, Coins);
            Assert.Equal(5, Lives);
            Assert.Equal(5, Get<MockScoreManager>().GetLevel());
            Assert.Equal(1, Get<InventoryManager>().GetValue(ExchangeType.Score, ScoreType.Star));
        }
    }
}
