using System.Collections.Generic;
using System.Reflection;
using com.calnero.localization;
using com.calnero.managers.cheatManager;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.puzzlecafe;
using com.calnero.sounds;
using FluxCore;
using Host;
using Match3;
using PuzzleCafe.Installer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Tests.Match3
{
    /// <summary>
    /// Job P2 on the shipped levels: the player arrives in the match-3 scene, whose loader starts
    /// their level through StateManager.StartLevel, and swaps through PlayerControlManager.
    /// </summary>
    public class LevelPlayTests : EngineTest
    {
        /// <summary>
        /// The lines of FluxInstaller, TorrerenInstaller and ProjectInstaller the match-3 scene
        /// reaches.
        /// </summary>
        public class Match3ProjectInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Install<FluxInstaller>();
                Container.Bind<InventoryManager>().FromMethod(SingletonComponent<InventoryManager>.Inject).AsSingle().NonLazy();
                Container.Bind<ExchangeManager>().FromMethod(SingletonComponent<ExchangeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<GameConfigurationManager>().FromMethod(SingletonComponent<GameConfigurationManager>.Inject).AsSingle().NonLazy();
                Container.Bind<TimeManager>().FromMethod(SingletonComponent<TimeManager>.Inject).AsSingle().NonLazy();
                Container.DeclareSignal<LanguageChangedSignal>();
                Container.Bind<LocalizationManager>().FromMethod(SingletonComponent<LocalizationManager>.Inject).AsSingle().NonLazy();
                Container.DeclareSignal<SoundToggleSignal>();
                Container.DeclareSignal<MusicToggleSignal>();
                Container.Bind<SoundManager>().FromMethod(SingletonComponent<SoundManager>.Inject).AsSingle().NonLazy();
                Container.Bind<MockScoreManager>().FromMethod(SingletonComponent<MockScoreManager>.Inject).AsSingle().NonLazy();
                Container.Bind<UnlockManager>().FromMethod(SingletonComponent<UnlockManager>.Inject).AsSingle().NonLazy();
                Container.Bind<PopupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
                Container.Bind<LifeManager>().FromMethod(SingletonComponent<LifeManager>.Inject).AsSingle().NonLazy();
                Container.Bind<LoadingManager>().AsSingle().NonLazy();
                Container.DeclareSignal<SceneReadySignal>();
                Container.Bind<LevelManager>().FromMethod(SingletonComponent<LevelManager>.Inject).AsSingle().NonLazy();
                Container.Bind<TutorialManager>().FromMethod(SingletonComponent<TutorialManager>.Inject).AsSingle().NonLazy();
                Container.Bind<Match3ResultTracker>().FromMethod(SingletonComponent<Match3ResultTracker>.Inject).AsSingle().NonLazy();
                Container.Bind<CheatManager>().FromMethod(SingletonComponent<CheatManager>.Inject).AsSingle().NonLazy();
            }
        }

        /// <summary>
        /// Starts the project, puts the player on the level and opens the match-3 scene coming
        /// from the map; returns once the level's intro is over and the board takes moves.
        /// </summary>
        private void Play(int level, TutorialData tutorial = null)
        {
            // The scene the game starts in holds the canvas the popups find first.
            Scenes.MainCanvas();
            var container = Project.Start(typeof(Match3ProjectInstaller), typeof(AssetBundleInstaller));
            var score = (MockScoreManager)container.Resolve(typeof(MockScoreManager));
            var levels = (LevelManager)container.Resolve(typeof(LevelManager));
            Assert.True(EngineLoop.RunUntil(() => score.IsReady() && levels.IsReady(), 10));
            score.SetLevelCheat(level);
            if (tutorial != null)
            {
                // Opened from the level editor, with a tutorial step added.
                levels.editorLevelData = levels.GetLevelData(level);
                levels.editorLevelData.tutorials.Add(tutorial);
            }

            ((LoadingManager)container.Resolve(typeof(LoadingManager))).PreviousScene = "MainScene";
            Scenes.RegisterAll();
            SceneManager.LoadScene(Scenes.Match3);
            Assert.True(EngineLoop.RunUntil(() => StateManager.Instance != null && !StateManager.Instance.IsUserActionsLocked(), 10));
            if (tutorial == null)
            {
                Assert.Equal(level, levels.currentLevelNo);
            }
        }

        /// <summary>
        /// Swaps and lets the board settle: animations over, nothing locked.
        /// </summary>
        private static void Swap(int col, int row, SquarePosition direction)
        {
            PlayerControlManager.Instance.OnSwap(SquarePosition.New(col, row), direction);
            Settle();
        }

        private static void Settle()
        {
            Assert.True(EngineLoop.RunUntil(() => AnimationTracker.Instance.GetRegisteredAnimaitonCount() == 0
                && BoardManager.Instance.PrintLocks().Length == 0, 10));
        }

        private static DropType DropAt(int col, int row)
        {
            var square = SquarePosition.New(col, row).squareModel;
            return square.HasDrop() ? square.container.drop.type : DropType.None;
        }

        [Fact]
        public void LineOfThreeClearsRefillsAndCounts()
        {
            Play(1);

            // Colour 1 moves up into the top row: 1 1 1 clears, the spawn points refill the row.
            Swap(2, 3, SquarePosition.Up);

            Assert.Equal(4, LimitManager.Instance.GetRemainingMoves());
            Assert.Equal(3, TargetManager.Instance.currentTargets[0].current);
            Assert.Equal(DropType.Color2, DropAt(2, 3));
            for (int col = 0; col < 3; col++)
            {
                Assert.NotEqual(DropType.None, DropAt(col, 4));
            }
        }

        [Fact]
        public void SwapWithoutMatchIsUndone()
        {
            Play(1);

            Swap(0, 0, SquarePosition.Right);

            Assert.Equal(DropType.Color3, DropAt(0, 0));
            Assert.Equal(DropType.Color1, DropAt(1, 0));
            Assert.Equal(5, LimitManager.Instance.GetRemainingMoves());
        }

        [Fact]
        public void FourInALineMakesAFireworkThatClearsItsRow()
        {
            Play(1);

            // Colour 2 moves up into row 1: 2 2 2 2 merges into a horizontal firework there.
            Swap(2, 0, SquarePosition.Up);
            Assert.Equal(DropType.FireworkHorizontal, DropAt(2, 1));
            Assert.Equal(4, LimitManager.Instance.GetRemainingMoves());

            // A double tap fires it: the row goes and refills, and the tap is a move.
            PlayerControlManager.Instance.OnDoubleClick(SquarePosition.New(2, 1));
            Settle();
            Assert.Equal(3, LimitManager.Instance.GetRemainingMoves());
            for (int col = 0; col < 5; col++)
            {
                Assert.NotEqual(DropType.None, DropAt(col, 1));
                Assert.NotEqual(DropType.FireworkHorizontal, DropAt(col, 1));
            }
        }

        [Fact]
        public void PortalCarriesAPieceRoundTheGap()
        {
            Play(3);
            var entry = SquarePosition.New(0, 3).squareModel.container.drop;

            // Row 1 clears from the portal exit on; the piece on the entry above the gap comes through.
            Swap(2, 0, SquarePosition.Up);

            Assert.Same(entry, SquarePosition.New(0, 1).squareModel.container.drop);
            Assert.NotEqual(DropType.None, DropAt(0, 3));
        }

        [Fact]
        public void TutorialLetsOnlyItsSwapThrough()
        {
            var tutorial = new TutorialData(TutorialType.Swap)
            {
                primaryPosition = new TutorialPositionData(2, 3),
                secondaryPosition = new TutorialPositionData(2, 4),
                positions = { new TutorialPositionData(0, 4), new TutorialPositionData(1, 4), new TutorialPositionData(2, 4), new TutorialPositionData(2, 3) },
            };
            Play(1, tutorial);
            Assert.True(Match3TutorialManager.Instance.HasTutorial());

            // Any other swap is refused while the step runs, even one that would match.
            Swap(3, 2, SquarePosition.Right);
            Assert.Equal(DropType.Color3, DropAt(4, 2));
            Assert.Equal(5, LimitManager.Instance.GetRemainingMoves());

            Swap(2, 3, SquarePosition.Up);
            Assert.Equal(4, LimitManager.Instance.GetRemainingMoves());
            Assert.True(EngineLoop.RunUntil(() => !Match3TutorialManager.Instance.HasTutorial(), 2));
        }

        [Fact]
        public void WallBlocksASwap()
        {
            Play(2);

            // Across the wall the swap would line up colour 2 in row 1; it is refused and costs no move.
            Swap(1, 1, SquarePosition.Up);

            Assert.Equal(DropType.Color4, DropAt(1, 1));
            Assert.Equal(DropType.Color2, DropAt(1, 2));
            Assert.Equal(1, LimitManager.Instance.GetRemainingMoves());
        }

        [Fact]
        public void ReachingTheTargetsWinsTheLevel()
        {
            Play(1);

            Swap(2, 3, SquarePosition.Up);
            Swap(3, 2, SquarePosition.Right);

            Assert.Equal(6, TargetManager.Instance.currentTargets[0].current);
            Assert.Equal(BoardState.Complete, StateManager.Instance.state);
        }

        [Fact]
        public void RunningOutOfMovesFailsTheLevel()
        {
            Play(2);

            // The level's one move matches in the top row, away from the box.
            Swap(2, 3, SquarePosition.Up);

            Assert.True(EngineLoop.RunUntil(() => StateManager.Instance.state == BoardState.Fail, 5));
            Assert.Equal(0, TargetManager.Instance.currentTargets[0].current);
        }
    }
}
