using Match3;
using Xunit;

namespace Tests.Match3
{
    /// <summary>
    /// Gravity (P2) round what stops a straight fall: a wall under a piece, a cell that is no square. The
    /// level 3 portal test (LevelPlayTests) takes pieces through a portal.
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
    }
}
