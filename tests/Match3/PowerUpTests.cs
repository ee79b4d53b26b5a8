using System;
using System.Collections.Generic;
using System.Linq;
using Match3;
using Xunit;

namespace Tests.Match3
{
    /// <summary>
    /// The power-ups and their combinations (P2), fired on a field of stones, which only power-ups break:
    /// a broken stone shows where a blast reached. The goal box in the corner is what planes fly to.
    /// </summary>
    public class PowerUpTests : Match3Test
    {
        /// <summary>Two pieces a and b at (3,5) and (3,4) amid a few colours, a gap at (1,5), the rest stones.</summary>
        private void PlayField(char a, char b, TargetType goal = TargetType.Box, string boxes = "")
        {
            var level = Board("SSSSSSSSS", "SSSSSSSSS", "SS12121SS", "S#S" + a + "3SSSS", "SSS" + b + "4SSSS", "SSSS121SS", "SSSSSSSSS", "SSSSSSSSS", "SSSSSSSSX");
            level.targets[0] = new TargetData(goal, 99);
            foreach (var cell in Cells(boxes))
            {
                Cell(level, cell.x, cell.y).obstacles[0].obstacleType = ObstacleType.Box1;
            }
            PlayBoard(level);
            // A field of stones has no move left after a blast: no hint or shuffle is wanted on it.
            HintManager.Instance.DisableHints();
        }

        private static IEnumerable<(int x, int y)> Cells(string cells) =>
            cells.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split(',')).Select(c => (int.Parse(c[0]), int.Parse(c[1])));

        /// <summary>The cells ("col,row col,row") lost their stone (or box); the others kept it.</summary>
        private static void AssertBroken(string broken, string kept)
        {
            foreach (var (x, y) in Cells(broken))
            {
                Assert.True(ObstacleAt(x, y) == ObstacleType.None, $"{x},{y} was not hit");
            }
            foreach (var (x, y) in Cells(kept))
            {
                Assert.True(ObstacleAt(x, y) != ObstacleType.None, $"{x},{y} was hit");
            }
        }

        // A bomb: the 5x5 square round it without its corners. Fireworks: their row (on past the gap) or column. A plane: the
        // cross round it, then it flies to the goal.
        [Theory]
        [InlineData('B', "3,3 2,3 1,4 4,7", "1,3 3,2 6,5 5,7")]
        [InlineData('H', "0,5 8,5", "3,0 3,8")]
        [InlineData('V', "3,0 3,8", "0,5 8,5")]
        [InlineData('P', "8,0 2,5", "0,0 2,4")]
        public void APowerUpTappedTwiceHitsItsArea(char powerUp, string broken, string kept)
        {
            PlayField(powerUp, '3');

            DoubleTap(3, 5);

            Assert.Equal(19, Moves);
            AssertBroken(broken, kept);
        }

        // Two bombs: three steps round (and the 2,2 diagonals). Bomb and firework: three rows and three columns. Two
        // fireworks: both rows and the column. Plane and bomb or firework: the plane takes it to the goal.
        // Two rainbows: the whole board.
        [Theory]
        [InlineData("BB", "0,4 3,1 4,7 5,5", "7,4 3,0 5,7")]
        [InlineData("BH", "8,3 8,5 3,0 2,8", "8,6 0,0")]
        [InlineData("HV", "8,4 0,5 3,0", "8,3 0,0")]
        [InlineData("PB", "8,0 6,0 8,2 7,1", "0,0 8,3")]
        [InlineData("PH", "8,0 0,0 4,0", "0,1 8,1")]
        [InlineData("RR", "0,0 8,8 0,8 8,1", "")]
        public void TwoPowerUpsSwappedTogetherFireTheirCombo(string pair, string broken, string kept)
        {
            PlayField(pair[0], pair[1]);

            Swap(3, 5, SquarePosition.Down);

            Assert.Equal(19, Moves);
            AssertBroken(broken, kept);
        }
    

        // Two planes: the ring round them, then three planes to three of the four goal boxes.
        [Fact]
        public void TwoPlanesClearTheirRingAndSendThreePlanesToTheGoals()
        {
            PlayField('P', 'P', boxes: "0,0 0,8 8,8");

            Swap(3, 5, SquarePosition.Down);

            AssertBroken("2,3 3,3 2,4 2,5", "1,4 3,2");
            Assert.Equal(3, TargetManager.Instance.currentTargets[0].current);
        }

        // A rainbow with a bomb, firework or plane: each of the five tiles of the commonest colour (1) turns
        // into one and fires.
        [Theory]
        [InlineData('B', TargetType.Bomb)]
        [InlineData('V', TargetType.Firework)]
        [InlineData('P', TargetType.Plane)]
        public void ARainbowSwappedWithAPowerUpTurnsTheCommonestColourIntoIt(char powerUp, TargetType fired)
        {
            PlayField('R', powerUp, fired);

            Swap(3, 5, SquarePosition.Down);

            Assert.Equal(1 + 5, TargetManager.Instance.currentTargets[0].current);
        }

        // A rainbow swapped with a colour clears that colour (no more comes: the spawners have none). The
        // colour moved next to its like leaves the power-up its line makes: four a firework, three none.
        [Theory]
        [InlineData("11R14", 4, DropType.FireworkHorizontal)]
        [InlineData("11R24", 3, DropType.None)]
        public void ARainbowSwappedWithAColourClearsItAndLeavesWhatTheMovedLineMakes(string row, int cleared, DropType made)
        {
            var level = Board("23423", "34234", row, "23142", "34234");
            level.dropSet = new DropSet { dropTypes = { DropType.Color2, DropType.Color3, DropType.Color4 }, dropProbabilities = { 100, 100, 100 } };
            PlayBoard(level);

            Swap(2, 1, SquarePosition.Up);

            Assert.Equal(cleared, TargetManager.Instance.currentTargets[0].current);
            var squares = Enumerable.Range(0, 25).Select(i => SquarePosition.New(i % 5, i / 5).squareModel).ToList();
            Assert.All(squares, s => Assert.True(s.HasDrop()));
            var drops = squares.Select(s => s.container.drop.type).ToList();
            Assert.DoesNotContain(DropType.Color1, drops);
            Assert.Equal(made == DropType.None ? new DropType[0] : new[] { made }, drops.Where(d => d >= DropType.Bomb));
        }
    }
}
