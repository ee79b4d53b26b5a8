using Match3;
using UnityEngine;
using Xunit;

namespace Tests.Match3
{
    /// <summary>
    /// Gravity (P2) round what stops a straight fall: a wall under a piece, a cell that is no square. The
    /// level 3 portal test (LevelPlayTests) takes pieces through a portal. What comes in and goes out:
    /// a generator's power-ups, a teacup at an exit point.
    /// </summary>
    public class GravityTests : Match3Test
    {
        // Colour 1 swapped up into row 2 clears (0..2, 2); (1,2) cannot be filled from above.
        [Theory]
        [InlineData("wall")]
        [InlineData("gap")]
        public void ACellAPieceCannotFallIntoIsFilledFromTheSide(string stop)
        {
            var level = Board("23423", stop == "gap" ? "3#234" : "34234", "11324", "23143", "34234");
            if (stop == "wall") Cell(level, 1, 3).obstacles.Add(new ObstacleData(ObstacleType.WallDown));
            PlayBoard(level);
            var held = SquarePosition.New(1, stop == "gap" ? 4 : 3).squareModel.container.drop;

            Swap(2, 1, SquarePosition.Up);

            Assert.Same(held, SquarePosition.New(1, stop == "gap" ? 4 : 3).squareModel.container.drop);
            Assert.True(SquarePosition.New(1, 2).squareModel.HasDrop());
            Assert.True(SquarePosition.New(0, 2).squareModel.HasDrop() && SquarePosition.New(2, 2).squareModel.HasDrop());
        }

        // A generator (on the spawn point (1,4)) makes the power-up of its pattern where a spawn
        // point makes a colour: the line of colour 1 in row 2 clears, column 1 falls a row and the
        // generator makes a bomb in (1,4); its thumbnail falls in and comes back.
        [Fact]
        public void AGeneratorMakesThePowerUpOfItsPattern()
        {
            var level = Board("23423", "34234", "11324", "23143", "34234");
            Cell(level, 1, 4).spawnPattern = new SpawnPatternData { isGenerator = true, patternItems = { new SpawnPatternItem { dropType = DropType.Bomb } } };
            PlayBoard(level);
            var thumbnail = Object.FindObjectOfType<GeneratorThumbnailComponent>();

            Swap(2, 1, SquarePosition.Up);
            EngineLoop.RunSeconds(0.5f);

            Assert.Equal(DropType.Bomb, DropAt(1, 4));
            Assert.True(thumbnail.gameObject.activeSelf);
            Assert.True(thumbnail.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("GeneratorDropBorn_A1"));
        }

        // A teacup that lands on an exit point (0,0) leaves the board and counts for its goal: the
        // line of colour 1 in the bottom row clears and the teacup above (0,0) falls into it.
        [Fact]
        public void ATeacupLeavesTheBoardAtAnExitPoint()
        {
            var level = Board("23423", "34234", "23143", "34134", "11324");
            Cell(level, 0, 1).drop = new DropData(DropType.CookieAnimal1);
            Cell(level, 0, 0).exitPoint = true;
            level.targets.Add(new TargetData(TargetType.CookieAnimal1, 1));
            PlayBoard(level);

            Swap(2, 1, SquarePosition.Down);

            Assert.Equal(1, Goal(TargetType.CookieAnimal1));
            Assert.DoesNotContain(DropType.CookieAnimal1, Drops());
        }

        // A teacup (of the first kind) the player taps wobbles as when it lands (and plays its sound).
        [Fact]
        public void ATappedTeacupWobbles()
        {
            var level = Board("23423", "34234", "23143", "34134", "11324");
            Cell(level, 0, 1).drop = new DropData(DropType.CookieAnimal1);
            PlayBoard(level);
            var teacup = ContainerManager.Instance.GetContainerController(SquarePosition.New(0, 1).squareModel).dropController;

            EngineLoop.MouseDown(teacup.gameObject);
            EngineLoop.MouseUp();
            Settle();

            Assert.True(teacup.animator.GetCurrentAnimatorStateInfo(0).IsName("FallStop"));
        }
    }
}
