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
        // (2) from the board. Either is used up (its button shows a plus, no count), and the level goes on.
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
            Assert.True(Shown(button + "/Amount/Plus") && !Shown(button + "/Amount/Count"));
            Assert.Equal(20, Moves);
            if (hammer == BoosterType.Hammer) Assert.Equal(ObstacleType.None, ObstacleAt(1, 2));
            else Assert.DoesNotContain(DropType.Color2, Drops());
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

        // P9: a tap on the level's background puts a picked hammer back: its button is no longer
        // picked, a tap on the box then hits nothing and no hammer is spent.
        [Theory]
        [InlineData(BoosterType.Hammer, "HammerButton")]
        [InlineData(BoosterType.RainbowHammer, "RainbowHammerButton")]
        public void ATapOnTheBackgroundPutsAPickedHammerBack(BoosterType hammer, string button)
        {
            OwnHammers(1);
            PlayBoard(Board("23423", "34234", "1X324", "23143", "34234"));

            Program.Run("press " + button);
            Program.Run("down Background");
            EngineLoop.MouseUp();
            Tap(1, 2);
            Settle();

            var item = hammer == BoosterType.Hammer ? BoosterManager.Instance.hammerUIitem : BoosterManager.Instance.rainbowHammerUIitem;
            Assert.False(item.IsSelected());
            Assert.False(BoosterManager.Instance.IsHammerSelected() || BoosterManager.Instance.IsRainbowHammerSelected());
            Assert.Equal(1, Owned(hammer));
            Assert.Equal(ObstacleType.Box1, ObstacleAt(1, 2));
        }
    

        // P10: a board without a move says so, reshuffles (no match, the same colours), then, left idle,
        // hints a move.
        [Fact]
        public void ABoardWithoutAMoveIsReshuffledThenAMoveIsHinted()
        {
            PlayBoard(Board("34324", "22313", "44112", "12243", "31342"));
            var before = Drops();

            Assert.True(EngineLoop.RunUntil(() => Shown("NoMovesBanner") && StateManager.Instance.IsUserActionsLocked(), 3));
            Assert.True(EngineLoop.RunUntil(() => Shown("ShuffleBanner"), 3));
            Assert.True(EngineLoop.RunUntil(() => !StateManager.Instance.IsUserActionsLocked(), 5));
            Assert.False(Shown("NoMovesBanner") || Shown("ShuffleBanner"));

            Assert.NotEqual(before, Drops());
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

        // P11: a level's steps run one after another, each letting only its own action through: a
        // message that waits for a tap on its bubble, a double tap on the firework the hand shows, and
        // the rainbow hammer on the cell it points at. The rainbow hammer step is saved as done.
        [Fact]
        public void TheTutorialStepsLetOnlyTheirActionThrough()
        {
            OwnHammers(1);
            var level = Board("2342V", "34234", "1H324", "23143", "34234");
            level.dropSet = new DropSet { dropTypes = { DropType.Color1, DropType.Color3, DropType.Color4 }, dropProbabilities = { 100, 100, 100 } };
            level.tutorials.Add(new TutorialData(TutorialType.ClickToContinue));
            level.tutorials.Add(new TutorialData(TutorialType.DoubleClick) { primaryPosition = new TutorialPositionData(1, 2), arrowPosition = new TutorialPositionData(1, 2) });
            level.tutorials.Add(new TutorialData(TutorialType.RainbowHammer) { primaryPosition = new TutorialPositionData(2, 0), positions = { new TutorialPositionData(2, 0) } });
            PlayBoard(level);
            var tutorial = Match3TutorialManager.Instance;

            // The message: a swap that would match is refused; a tap on the bubble goes on.
            Assert.True(tutorial.tutorialBubbleController.continueIcon.gameObject.activeSelf);
            Swap(3, 1, SquarePosition.Right);
            Assert.Equal(20, Moves);
            Program.Run("press tutorialBubbleController/button");

            // The double tap: only on the firework the hand shows, not on the other one.
            Assert.True(tutorial.tutorialDoubleClickHandController.image.gameObject.activeSelf);
            DoubleTap(4, 4);
            Assert.Equal(DropType.FireworkVertical, DropAt(4, 4));
            DoubleTap(1, 2);
            Assert.Equal(19, Moves);
            Assert.True(EngineLoop.RunUntil(() => Get<TutorialManager>().IsTutorialComplete(TutorialDataType.RainbowHammerTutorial), 2));

            // The rainbow hammer: a blow on another cell is refused, the one on the cell shown clears its colour (2).
            Program.Run("press RainbowHammerButton");
            Tap(0, 1);
            Settle();
            Assert.Equal(1, Owned(BoosterType.RainbowHammer));
            Tap(2, 0);
            Settle();

            Assert.Equal(0, Owned(BoosterType.RainbowHammer));
            Assert.DoesNotContain(DropType.Color2, Drops());
            Assert.False(tutorial.HasTutorial());
        }
    }
}
