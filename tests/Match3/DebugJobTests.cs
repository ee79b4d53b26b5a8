using System.Linq;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Match3
{
    /// <summary>The testers' tools inside a level: the debug panel (P13), live cell edits (P14), the level list (P15), the bots (P16).</summary>
    public class DebugJobTests : Match3Test
    {
        private static DebugManager Debug => DebugManager.Instance;

        // P13: the panel opens; its buttons switch to the next and previous level, load a generated test
        // level (full squares, four smoothie blocks), reset the level with a booster and unlock the boosters.
        [Fact]
        public void TheDebugPanelSwitchesRegeneratesAndResetsTheLevel()
        {
            PlayLevel(2);
            Debug.ShowDebugUI();
            Assert.True(Shown("DebugUI"));

            Debug.NextLevel();
            Assert.Equal(3, Levels.currentLevelNo);
            Debug.PreviousLevel();
            Assert.Equal(2, Levels.currentLevelNo);
            Assert.Equal(1, Moves);

            Debug.LoadTestLevel();
            Settle();
            var generated = Levels.currentLevelData;
            Assert.DoesNotContain(generated.squares, s => s.squareType == SquareType.None);
            Assert.Equal(4, generated.blocks.Count(b => b.blockType == BlockType.SmoothieBlock));
            Assert.NotNull(BlockManager.Instance.GetBlock(SquarePosition.New(1, 1)));

            Object.FindObjectOfType<DebugUIComponent>().ResetWithBombFireworkButton();
            Assert.True(EngineLoop.RunUntil(() => !StateManager.Instance.IsUserActionsLocked() && AnimationTracker.Instance.GetRegisteredAnimaitonCount() == 0, 10));
            var squares = Levels.currentLevel.squares.Values.Where(s => s.HasDrop()).Select(s => s.container.drop.type).ToList();
            Assert.Contains(DropType.Bomb, squares);
            Assert.Contains(DropType.FireworkHorizontal, squares);

            Debug.UnlockBoosters();
            Assert.All(new[] { 1, 2, 3, 4, 5 }, b => Assert.True(Get<UnlockManager>().IsUnlocked(UnlockType.Booster, b)));
        }

        // P14: in a debug action mode a tapped cell gets what the mode puts there, and swaps are not played;
        // back in swap mode they are.
        [Fact]
        public void AnActionModePutsItsPieceOnTheTappedCellInsteadOfPlaying()
        {
            PlayLevel(1);
            Debug.ChangeActionMode();
            EngineLoop.Frame();
            Object.FindObjectOfType<ActionSelectionPopup>().BombButtonClick();
            EngineLoop.Frame();
            Assert.False(Shown("ActionSelectionPopup"));

            Tap(0, 0);
            Swap(2, 3, SquarePosition.Up);
            Assert.Equal(DropType.Bomb, DropAt(0, 0));
            Assert.Equal(5, Moves);

            Debug.ChangeActionMode();
            EngineLoop.Frame();
            Object.FindObjectOfType<ActionSelectionPopup>().SwapButtonClick();
            Swap(2, 3, SquarePosition.Up);
            Assert.Equal(4, Moves);
        }

        // P15: the level list shows each level of a type, a gap mark where numbers skip (level 9
        // taken out), the hard level 4; a level picked from it is played.
        [Fact]
        public void ALevelPickedFromTheLevelListIsPlayed()
        {
            PlayLevel(1);
            Levels.levelMap.Get(LevelType.Master).map.Remove(9);
            Debug.OpenLevelSelectionPopup();
            EngineLoop.Frames(2);
            var items = Object.FindObjectOfType<LevelSelectionPopup>().itemRoot.GetComponentsInChildren<LevelSelectionItem>(true);

            Assert.Equal("1 2 3 4 5 6 7 8 gap 10".Split(' '), items.Select(i => i.missingLevelRoot.activeSelf ? "gap" : i.text.text));
            Assert.True(items[3].difficultyText.gameObject.activeSelf);
            Assert.False(items[2].difficultyText.gameObject.activeSelf);
            EngineLoop.Click(items[3].button.gameObject);
            EngineLoop.Frame();
            Settle();

            Assert.Equal(4, Levels.currentLevelNo);
            Assert.False(Shown("LevelSelectionPopup"));
        }

        // P16: the aggressive bot plays about a move a second until it is stopped.
        [Fact]
        public void TheAggressiveBotPlaysUntilItIsStopped()
        {
            PlayLevel(3);

            AutoPlayManager.Instance.StartAggressive();
            EngineLoop.RunSeconds(3.5f);
            AutoPlayManager.Instance.Terminate();
            var left = Moves;
            EngineLoop.RunSeconds(3);

            Assert.InRange(left, 15, 18);
            Assert.Equal(left, Moves);
        }
    }
}
