using System.Collections.Generic;
using UnityEngine;
using Match3;
using Xunit;

namespace Tests.Match3
{
    /// <summary>
    /// Job P2 on the shipped levels: the player arrives in the match-3 scene, whose loader starts
    /// their level through StateManager.StartLevel, and swaps through PlayerControlManager.
    /// </summary>
    public class LevelPlayTests : Match3Test
    {
        [Fact]
        public void LineOfThreeClearsRefillsAndCounts()
        {
            PlayLevel(1);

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
            PlayLevel(1);

            Swap(0, 0, SquarePosition.Right);

            Assert.Equal(DropType.Color3, DropAt(0, 0));
            Assert.Equal(DropType.Color1, DropAt(1, 0));
            Assert.Equal(5, LimitManager.Instance.GetRemainingMoves());
        }

        [Fact]
        public void FourInALineMakesAFireworkThatClearsItsRow()
        {
            PlayLevel(1);

            // Colour 2 moves up into row 1: 2 2 2 2 merges into a horizontal firework there.
            Swap(2, 0, SquarePosition.Up);
            Assert.Equal(DropType.FireworkHorizontal, DropAt(2, 1));
            Assert.Equal(4, LimitManager.Instance.GetRemainingMoves());

            // A double tap fires it: the row goes and refills, and the tap is a move.
            DoubleTap(2, 1);
            Assert.Equal(3, LimitManager.Instance.GetRemainingMoves());
            for (int col = 0; col < 5; col++)
            {
                Assert.NotEqual(DropType.None, DropAt(col, 1));
                Assert.NotEqual(DropType.FireworkHorizontal, DropAt(col, 1));
            }

            // Merging or removing cells that hold no piece (the border's), or none at all, ends at once.
            var border = new List<SquarePosition> { SquarePosition.New(-1, 1) };
            var ends = 0;
            DropManager.Instance.MergeDrops(border, SquarePosition.New(2, 1), () => ends++);
            DropManager.Instance.MergeDrops(new List<SquarePosition>(), SquarePosition.New(2, 1), () => ends++);
            DropManager.Instance.RemoveDrops(border, () => ends++, () => ends++);
            Assert.Equal(4, ends);
        }

        [Fact]
        public void PortalCarriesAPieceRoundTheGap()
        {
            PlayLevel(3);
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
            StartOn(1);
            // Opened from the level editor, with a tutorial step added.
            var level = Levels.GetLevelData(1);
            level.tutorials.Add(tutorial);
            PlayBoard(level);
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
            PlayLevel(2);

            // Across the wall the swap would line up colour 2 in row 1; it is refused and costs no move.
            Swap(1, 1, SquarePosition.Up);

            Assert.Equal(DropType.Color4, DropAt(1, 1));
            Assert.Equal(DropType.Color2, DropAt(1, 2));
            Assert.Equal(1, LimitManager.Instance.GetRemainingMoves());
        }

        [Fact]
        public void RunningOutOfMovesFailsTheLevel()
        {
            PlayLevel(2);

            // The level's one move matches in the top row, away from the box.
            Swap(2, 3, SquarePosition.Up);

            Assert.True(EngineLoop.RunUntil(() => StateManager.Instance.state == BoardState.Fail, 5));
            Assert.Equal(0, TargetManager.Instance.currentTargets[0].current);
        }
    }
}
