using com.calnero.managers.exchangeManager;
using com.calnero.puzzlecafe;
using com.calnero.managers.inventoryManager;
using System.Linq;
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

        // P3: on a board of nine cells, too few for the left moves' power-ups (ten stay plain), a win
        // with moves left still ends in the success popup.
        [Fact]
        public void AWonSmallBoardWithMovesLeftEnds()
        {
            var level = Board("112", "341", "434");
            level.targets[0].goal = 3;
            StartOn(2);
            Levels.currentLevelNo = 2;
            PlayBoard(level);
            Swap(2, 1, SquarePosition.Up);
            Assert.True(EngineLoop.RunUntil(() => Shown("LevelSuccessPopup"), 30));
        }
    

        private Match3ResultTracker Results => Get<Match3ResultTracker>();

        private void Own(BoosterType booster, int count) =>
            Get<InventoryManager>().Process(new ExchangeData(ExchangeType.Booster, (int)booster, count));

        private int Own(BoosterType booster) => Get<InventoryManager>().GetValue(ExchangeType.Booster, (int)booster);

        /// <summary>Level 2's one move, away from its box: the level is lost and the out-of-moves popup opens.</summary>
        private LevelOutOfMovesPopup RunOutOfMoves()
        {
            Swap(2, 3, SquarePosition.Up);
            Assert.True(EngineLoop.RunUntil(() => Shown("LevelOutOfMovesPopup"), 10));
            EngineLoop.Frame();
            return Object.FindObjectOfType<LevelOutOfMovesPopup>();
        }

        // P4: the offer (5 moves and a plane for 900 coins) is shown; with the coins, playing on takes them and
        // gives the moves and the plane on the board; the level goes on.
        [Fact]
        public void PlayingOnAfterTheLastMoveBuysFiveMoves()
        {
            StartOn(2);
            Get<InventoryManager>().Process(new ExchangeData(ExchangeType.Score, (int)ScoreType.Coin, 1000));
            EnterLevel();
            RunOutOfMoves();
            Assert.Equal(new[] { "900", "+5" }, new[] { "priceText", "moreMoveCountText" }.Select(t => Display.Find("LevelOutOfMovesPopup/" + t).GetComponent<UnityEngine.UI.Text>().text));
            Assert.Equal("+5", Object.FindObjectOfType<OutOfMovesOfferMovesItem>().amountText.text);
            Assert.Equal("x1", Object.FindObjectOfType<OutOfMovesOfferBoosterItem>().amountText.text);

            Program.Run("press LevelOutOfMovesPopup/PlayOnButton");
            Assert.True(EngineLoop.RunUntil(() => Moves == 5 && !StateManager.Instance.IsUserActionsLocked(), 5));
            Assert.Single(Levels.currentLevel.squares.Values, s => s.HasDrop() && s.container.drop.type == DropType.Plane);

            Assert.Equal(100, Coins);
            Assert.False(Shown("LevelOutOfMovesPopup"));
            Assert.Equal(4, Lives);
            Assert.Empty(Results.GetAllResults());
            Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
        }

        // P4: without the coins, playing on opens the bank.
        [Fact]
        public void PlayingOnWithoutTheCoinsOpensTheBank()
        {
            PlayLevel(2);
            RunOutOfMoves();

            Program.Run("press LevelOutOfMovesPopup/PlayOnButton");
            EngineLoop.Frame();

            Assert.True(Shown("BankPopup"));
            Assert.Equal(0, Moves);
        }

        // P4, P6: giving up records the loss and offers the level again inside the level (lives left): Retry
        // plays it again, Close goes home.
        [Theory]
        [InlineData("RetryButton", Scenes.Match3)]
        [InlineData("CloseButton", Scenes.Main)]
        public void GivingUpOffersTheLevelAgain(string button, string scene)
        {
            PlayLevel(2);
            RunOutOfMoves();

            Program.Run("press LevelOutOfMovesPopup/CloseButton");
            EngineLoop.Frames(2);
            Assert.False(Results.GetAllResults()[0].isWin);
            Assert.Equal(1, Results.GetTryCount());
            Program.Run("press LevelEnterPopup/" + button);

            Assert.True(EngineLoop.RunUntil(() => InScene(scene), 10));
            if (scene == Scenes.Match3)
            {
                WaitForBoard();
                Assert.Equal(1, Moves);
            }
            Assert.Equal(4, Lives);
        }

        // P4: giving up the last life goes home, where the lives popup opens.
        [Fact]
        public void GivingUpTheLastLifeGoesHome()
        {
            StartOn(2);
            Get<LifeManager>().SpendLife(4, 0, 2);
            EnterLevel();
            RunOutOfMoves();

            Program.Run("press LevelOutOfMovesPopup/CloseButton");

            Assert.True(EngineLoop.RunUntil(() => InScene(Scenes.Main) && Shown("LivesPopup"), 10));
            Assert.Equal(0, Lives);
        }

        // P5: the fourth loss in a row on the last life recommends a booster the player has claimed once;
        // Use opens the level again with it chosen.
        [Fact]
        public void AfterLossesInARowARecommendedBoosterIsChosenForTheRetry()
        {
            StartOn(2);
            for (int i = 0; i < 3; i++) Results.OnMatch3End(false, 0, 1);
            Get<TutorialManager>().CompleteTutorial(TutorialDataType.BoosterRainbowClaim);
            Get<UnlockManager>().Unlock(UnlockType.Booster, (int)BoosterType.Rainbow);
            Own(BoosterType.Rainbow, 1);
            Get<LifeManager>().SpendLife(3, 0, 2);
            EnterLevel();
            RunOutOfMoves();

            Program.Run("press LevelOutOfMovesPopup/CloseButton");
            EngineLoop.Frames(2);
            Object.FindObjectOfType<BoosterRecommendationPopup>().UseButtonClicked();
            EngineLoop.Frames(2);

            var enter = Object.FindObjectOfType<LevelEnterPopup>();
            Assert.False(Shown("BoosterRecommendationPopup"));
            Assert.True(enter.rainbowBoosterItem.IsSelected());
            Assert.False(enter.bombFireworkBoosterItem.IsSelected());
        }
    

        // P1: the level-enter popup lists the level's goal (3 cookies on level 3); a pre-level booster the
        // player owns, picked there, goes into the level: its bomb and fireworks are on the board at the start,
        // and the first move spends it with a life.
        [Fact]
        public void ABoosterPickedBeforeTheLevelIsOnTheBoardAndTheFirstMoveSpendsIt()
        {
            StartOn(3);
            Get<UnlockManager>().Unlock(UnlockType.Booster, (int)BoosterType.BombAndFirework);
            Own(BoosterType.BombAndFirework, 1);
            var popup = OpenLevelEnter();
            Assert.Equal("3", popup.GetComponentInChildren<LevelTargetItem>().transform.Find("Amount").GetComponent<UnityEngine.UI.Text>().text);
            Program.Run("press LevelEnterPopup/bombFireworkBoosterItem");
            Assert.True(popup.bombFireworkBoosterItem.IsSelected());

            Reseed();
            Program.Run("press LevelEnterPopup/PlayButton");
            WaitForBoard();
            Settle();
            var powerUps = Levels.currentLevel.squares.Values.Where(s => s.HasDrop() && s.container.drop.type >= DropType.Bomb).ToList();
            Assert.Equal(new[] { DropType.Bomb, DropType.FireworkHorizontal, DropType.FireworkVertical }, powerUps.Select(s => s.container.drop.type).OrderBy(d => d));
            Assert.Equal(1, Own(BoosterType.BombAndFirework));
            DoubleTap(powerUps[0].pos.col, powerUps[0].pos.row);

            Assert.Equal(0, Own(BoosterType.BombAndFirework));
            Assert.Equal(4, Lives);
            Assert.Equal(1, Results.GetTryCount());
        }

        // P1: a booster not owned opens the shop; a locked one says at which level it unlocks; past the last
        // level (config MaxLevel 100) the HUD's play button says there are no more levels.
        [Fact]
        public void TheLevelEnterPopupSendsToTheShopOrTellsTheUnlockLevel()
        {
            StartOn(1);
            Get<UnlockManager>().Unlock(UnlockType.Booster, (int)BoosterType.Rainbow);
            var popup = OpenLevelEnter();

            popup.rainbowBoosterItem.OnButtonClick();
            Assert.True(Shown("BoosterShopPopup"));
            Assert.False(popup.rainbowBoosterItem.IsSelected());
            popup.doublePlaneBoosterItem.OnButtonClick();
            Assert.Equal("Unlocks at level 8", popup.doublePlaneBoosterItem.notUnlockedText.GetComponent<UnityEngine.UI.Text>().text);

            Get<MockScoreManager>().SetLevelCheat(101);
            Get<PopupManager>().Hide<BoosterShopPopup>();
            Get<PopupManager>().Hide<LevelEnterPopup>();
            EngineLoop.Frames(2);
            Program.Run("press Hud/PlayButton");
            Assert.True(Shown("NoLevelPopup"));
        }

        // P1: on its unlock level (6) the rainbow booster is taught: the popup dims round it until it is
        // picked, and the lesson is saved.
        [Fact]
        public void OnItsUnlockLevelTheLevelEnterPopupTeachesTheBooster()
        {
            StartOn(6);
            Get<UnlockManager>().Unlock(UnlockType.Booster, (int)BoosterType.Rainbow);
            Own(BoosterType.Rainbow, 1);
            var popup = OpenLevelEnter();
            Assert.True(EngineLoop.RunUntil(() => popup.tutorialFade.gameObject.activeSelf, 2));
            Assert.Equal(popup.tutorialFade.transform, popup.rainbowBoosterItem.transform.parent);

            popup.rainbowBoosterItem.OnButtonClick();
            EngineLoop.RunSeconds(0.5f);

            Assert.True(popup.rainbowBoosterItem.IsSelected());
            Assert.False(popup.tutorialFade.gameObject.activeSelf);
            Assert.True(Get<TutorialManager>().IsTutorialComplete(TutorialDataType.BoosterRainbowUse));
        }

        // P7: before any move the level is left at no cost; after one, the exit asks first (the game pauses)
        // and Quit records the loss and offers the level again.
        [Fact]
        public void QuittingBeforeAMoveIsFreeAfterOneItIsALoss()
        {
            PlayLevel(1);
            Object.FindObjectOfType<SettingsPanel>().Exit();
            Assert.True(EngineLoop.RunUntil(() => InScene(Scenes.Main), 10));
            Assert.Equal(5, Lives);

            EnterLevel();
            Swap(2, 3, SquarePosition.Up);
            EngineLoop.PressKey(KeyCode.Escape);
            EngineLoop.RunSeconds(0.5f);
            Assert.True(Shown("LevelQuitPopup"));
            Assert.Equal(0, Time.timeScale);
            Object.FindObjectOfType<LevelQuitPopup>().QuitButtonClick();
            EngineLoop.Frames(2);

            Assert.Equal(1, Time.timeScale);
            Assert.True(Shown("LevelEnterPopup/RetryButton"));
            Assert.False(Results.GetAllResults().Single().isWin);
            Assert.Equal(4, Lives);
        }

        // P8: the level's settings panel switches music and sound off and on.
        [Fact]
        public void TheLevelsSettingsSwitchMusicAndSound()
        {
            PlayLevel(1);
            var settings = Object.FindObjectOfType<SettingsPanel>();
            var sound = Get<com.calnero.sounds.SoundManager>();

            settings.OpenSettingsPanel();
            settings.DisableMusic();
            settings.DisableSound();
            Assert.False(sound.MusicEnable || sound.SoundEnable);
            Assert.True(settings.EnableMusicButton.gameObject.activeSelf && settings.EnableSoundButton.gameObject.activeSelf);
            settings.EnableMusic();

            Assert.True(sound.MusicEnable);
            Assert.False(sound.SoundEnable);
        }

        // P12: each result is saved with the try count, the last ten of them: after ten wins and a lost try,
        // a new start reads back ten results ending in the loss.
        [Fact]
        public void TheLastTenResultsAndTheTryCountAreKept()
        {
            StartOn(2);
            for (int i = 0; i < 10; i++) Results.OnMatch3End(true, 3, 10);
            EnterLevel();
            RunOutOfMoves();
            Program.Run("press LevelOutOfMovesPopup/CloseButton");
            EngineLoop.Frames(2);

            EngineLoop.Reset(DataPath);
            StartGame(() => Results.IsReady());

            Assert.Equal(10, Results.GetAllResults().Count);
            Assert.False(Results.GetAllResults().Last().isWin);
            Assert.Equal(1, Results.GetTryCount());
            Assert.Empty(Results.GetSessionResults());
        }

        // P17: the testers' panel leaves the level straight for the map or the editor, without the curtain.
        [Theory]
        [InlineData("ReturnButton", Scenes.Main)]
        [InlineData("ReturnToEditorButton", Scenes.Editor)]
        public void TheTestersReturnButtonLeavesTheLevelDirectly(string button, string scene)
        {
            PlayLevel(1);
            var curtain = false;
            SceneManager.sceneLoaded += (loaded, mode) => curtain |= loaded.name == Scenes.Loading;
            DebugManager.Instance.ShowDebugUI();

            Program.Run("press " + button);

            Assert.True(EngineLoop.RunUntil(() => InScene(scene), 5));
            Assert.False(curtain);
        }
    }
}
