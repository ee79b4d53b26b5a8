using System.Linq;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.puzzlecafe;
using Host;
using Match3;
using UnityEngine;
using Xunit;

namespace Tests.Match3
{
    /// <summary>The helps inside a level: the hammers (P9), hints and the shuffle (P10), tutorials (P11).</summary>
    public class LevelHelpTests : Match3Test
    {
        private int Owned(BoosterType booster) => Get<InventoryManager>().GetValue(ExchangeType.Booster, (int)booster);

        /// <summary>The player on the level has unlocked the hammers and owns the given number of each.</summary>
        private void OwnHammers(int count, int level = 1)
        {
            StartOn(level);
            foreach (var booster in new[] { BoosterType.Hammer, BoosterType.RainbowHammer })
            {
                Get<UnlockManager>().Unlock(UnlockType.Booster, (int)booster);
                Get<InventoryManager>().Process(new ExchangeData(ExchangeType.Booster, (int)booster, count));
            }
        }

        // P9: the hammer breaks what is on the cell (a box); the rainbow hammer clears the cell's colour
        // (2) from the board. Either is used up, and the level goes on.
        [Theory]
        [InlineData(BoosterType.Hammer, "HammerButton")]
        [InlineData(BoosterType.RainbowHammer, "RainbowHammerButton")]
        public void AHammerPickedInTheHudHitsTheTappedCell(BoosterType hammer, string button)
        {
            OwnHammers(1);
            var level = Board("23423", "34234", "1X324", "23143", "34234");
            level.dropSet = new DropSet { dropTypes = { DropType.Color1, DropType.Color3, DropType.Color4 }, dropProbabilities = { 100, 100, 100 } };
            PlayBoard(level);

            Program.Run("press " + button);
            Assert.True(hammer == BoosterType.Hammer ? BoosterManager.Instance.IsHammerSelected() : BoosterManager.Instance.IsRainbowHammerSelected());
            if (hammer == BoosterType.Hammer) Tap(1, 2);
            else Tap(2, 0);
            Settle();

            Assert.Equal(0, Owned(hammer));
            Assert.Equal(20, Moves);
            if (hammer == BoosterType.Hammer) Assert.Equal(ObstacleType.None, ObstacleAt(1, 2));
            else Assert.DoesNotContain(Enumerable.Range(0, 25), i => DropAt(i % 5, i / 5) == DropType.Color2);
            Assert.False(StateManager.Instance.IsUserActionsLocked());
        }

        // P9: with no hammer left the button opens the booster shop and the board waits.
        [Fact]
        public void AHammerNotOwnedOpensTheShop()
        {
            OwnHammers(0);
            PlayBoard(Board("23423", "34234", "11324", "23143", "34234"));

            Program.Run("press HammerButton");
            EngineLoop.Frame();

            Assert.True(Shown("BoosterShopPopup"));
            Assert.False(BoosterManager.Instance.IsHammerSelected());
            Assert.True(StateManager.Instance.IsUserActionsLocked());
        }
    

        // P10: a board without a move says so, reshuffles (no match, the same colours), then, left idle,
        // hints a move.
        [Fact]
        public void ABoardWithoutAMoveIsReshuffledThenAMoveIsHinted()
        {
            PlayBoard(Board("34324", "22313", "44112", "12243", "31342"));
            var before = Enumerable.Range(0, 25).Select(i => DropAt(i % 5, i / 5)).ToList();

            Assert.True(EngineLoop.RunUntil(() => Shown("NoMovesBanner") && StateManager.Instance.IsUserActionsLocked(), 3));
            Assert.True(EngineLoop.RunUntil(() => Shown("ShuffleBanner"), 3));
            Assert.True(EngineLoop.RunUntil(() => !StateManager.Instance.IsUserActionsLocked(), 5));
            Assert.False(Shown("NoMovesBanner") || Shown("ShuffleBanner"));

            Assert.NotEqual(before, Enumerable.Range(0, 25).Select(i => DropAt(i % 5, i / 5)));
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<Animator>().Any(a => a.name.StartsWith("SquareHighlightAnimation")), 6));
            Assert.Equal(20, Moves);
        }
    

        // P11: level 10, where the hammer unlocks, teaches it: first only the hammer may be picked, then
        // only the box it points at may be hit. The tutorial is saved as done.
        [Fact]
        public void TheHammerTutorialLetsOnlyItsStepsThrough()
        {
            OwnHammers(1, 10);
            Get<LoadingManager>().LoadMatch3Scene();
            WaitForBoard();
            Assert.True(Match3TutorialManager.Instance.HasTutorial());

            // A swap that would match is refused, as is a blow on another cell.
            Swap(3, 1, SquarePosition.Right);
            Assert.Equal(10, Moves);
            Program.Run("press HammerButton");
            Tap(0, 0);
            Settle();
            Assert.Equal(ObstacleType.Box1, ObstacleAt(0, 0));
            Tap(1, 2);
            Settle();

            Assert.Equal(ObstacleType.None, ObstacleAt(1, 2));
            Assert.Equal(0, Owned(BoosterType.Hammer));
            Assert.False(Match3TutorialManager.Instance.HasTutorial());
            Assert.True(Get<TutorialManager>().IsTutorialComplete(TutorialDataType.HammerTutorial));
        }
    }
}
