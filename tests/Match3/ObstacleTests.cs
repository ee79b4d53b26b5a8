using UnityEngine;
using System.Linq;
using Match3;
using Xunit;

namespace Tests.Match3
{
    /// <summary>
    /// The obstacles (P2) and what hits them, as their models' CheckTriggerSource rules: a match beside
    /// them (Neighbor, and DropDestroy for the drops it clears), their own drop in a match of three (Match)
    /// or in one that makes a power-up (Merge), a firework's blast (PowerUp).
    /// </summary>
    public class ObstacleTests : Match3Test
    {
        /// <summary>The obstacle types left on the board (a biscuit under a drop too), bottom row first.</summary>
        private static ObstacleType[] Obstacles() =>
            Enumerable.Range(0, 25).SelectMany(i => new[] { ObstacleAt(i % 5, i / 5), GnomeManager.Instance.GetIceObstacle(SquarePosition.New(i % 5, i / 5))?.type ?? ObstacleType.None })
                .Where(o => o != ObstacleType.None).ToArray();

        /// <summary>
        /// Colour 1 swapped up into row 2 makes three in a line (four with "merge"), or a vertical firework in
        /// column 1 is tapped ("blast"). The obstacle sits above the line's second cell (1,3), or on its
        /// first cell's drop (0,2) for "in" and "merge".
        /// </summary>
        [Theory]
        [InlineData(ObstacleType.Box1, "beside", ObstacleType.None)]
        [InlineData(ObstacleType.Biscuit1, "beside", ObstacleType.Biscuit1)]
        [InlineData(ObstacleType.Biscuit1, "in", ObstacleType.None)]
        [InlineData(ObstacleType.Biscuit3, "blast", ObstacleType.Biscuit2)]
        [InlineData(ObstacleType.BlackBox1, "beside", ObstacleType.BlackBox1)]
        [InlineData(ObstacleType.BlackBox1, "blast", ObstacleType.None)]
        [InlineData(ObstacleType.Stone1, "beside", ObstacleType.Stone1)]
        [InlineData(ObstacleType.Stone2, "blast", ObstacleType.Stone1)]
        [InlineData(ObstacleType.Chain1, "beside", ObstacleType.Chain1)]
        [InlineData(ObstacleType.Chain1, "in", ObstacleType.Chain1)]
        [InlineData(ObstacleType.Chain1, "merge", ObstacleType.None)]
        [InlineData(ObstacleType.Chain2, "blast", ObstacleType.Chain1)]
        [InlineData(ObstacleType.IceCube1, "in", ObstacleType.IceCube1)]
        [InlineData(ObstacleType.IceCube1, "merge", ObstacleType.None)]
        [InlineData(ObstacleType.Candle1, "beside", ObstacleType.None)]
        [InlineData(ObstacleType.Candle2, "beside", ObstacleType.Candle2)]
        [InlineData(ObstacleType.Candle2, "blast", ObstacleType.Candle1)]
        [InlineData(ObstacleType.BreadsterDouble1, "blast", ObstacleType.BreadsterDouble2)]
        [InlineData(ObstacleType.Honey2, "blast", ObstacleType.Honey1)]
        [InlineData(ObstacleType.Jam1, "beside", ObstacleType.None)]
        public void AnObstacleTakesTheHitsItsRulesLetThrough(ObstacleType obstacle, string how, ObstacleType left)
        {
            var level = Board("23423", "34234", how == "merge" ? "11314" : "11324", "23143", how == "blast" ? "3V234" : "34234");
            level.targets.Add(new TargetData(TargetType.Breadster, 99));
            // Nothing new comes in, so nothing but the move hits the obstacle.
            level.squares.ForEach(s => s.spawn = false);
            var cell = how == "in" || how == "merge" ? Cell(level, 0, 2) : Cell(level, 1, 3);
            cell.obstacles.Add(new ObstacleData(obstacle));
            PlayBoard(level);
            Assert.Equal(new[] { obstacle }, Obstacles());

            if (how == "blast") DoubleTap(1, 0);
            else Swap(2, 1, SquarePosition.Up);

            Assert.Equal(19, Moves);
            Assert.Equal(left == ObstacleType.None ? new ObstacleType[0] : new[] { left }, Obstacles());
        }
    

        /// <summary>
        /// A single breadster steps down into itself, so it stays: a match beside it (at (0,3), above
        /// the line's first cell) hits it and it plays its hit; the blast of the vertical firework in
        /// column 1 clears the drop beside it (DropDestroy), which does not hit it.
        /// </summary>
        [Theory]
        [InlineData("beside", true)]
        [InlineData("blast", false)]
        public void ASingleBreadsterIsHitButStays(string how, bool hit)
        {
            var level = Board("23423", "34234", "11324", "23143", how == "blast" ? "3V234" : "34234");
            level.targets.Add(new TargetData(TargetType.Breadster, 99));
            level.squares.ForEach(s => s.spawn = false);
            Cell(level, 0, 3).obstacles.Add(new ObstacleData(ObstacleType.BreadsterSingle));
            PlayBoard(level);

            if (how == "blast") DoubleTap(1, 0);
            else Swap(2, 1, SquarePosition.Up);

            Assert.Equal(new[] { ObstacleType.BreadsterSingle }, Obstacles());
            var square = SquarePosition.New(0, 3).squareModel;
            var breadster = ContainerManager.Instance.GetContainerController(square).obstacleControllers[square.container.GetPriorObstacle()];
            Assert.Equal(hit, breadster.animator.GetCurrentAnimatorStateInfo(0).IsName("BreadsterSingle"));
        }

        /// <summary>
        /// A cupcake block (2x2 from (1,4)) is hit once by each of its cells beside a match or in a blast
        /// (the vertical firework of column 1), a smoothie block (1x3 from (2,3)) only by a match beside it of
        /// one of its glasses' colours. The match: colour 1 in row 2, as above. The last hit takes the block
        /// off and its cells fill. A glass hit off flies to the smoothie goal.
        /// </summary>
        [Theory]
        [InlineData(BlockType.CupcakeBlock, 1, 4, 3, "", "match", 1)]
        [InlineData(BlockType.CupcakeBlock, 1, 4, 2, "", "match", 0)]
        [InlineData(BlockType.CupcakeBlock, 1, 4, 3, "", "blast", 1)]
        [InlineData(BlockType.SmoothieBlock, 2, 3, 0, "1 1 2 3 4", "match", 4)]
        [InlineData(BlockType.SmoothieBlock, 2, 3, 0, "2 2 3 3 4", "match", 5)]
        public void ABlockIsHitByMatchesBesideItOrByBlasts(BlockType type, int x, int y, int items, string glasses, string how, int left)
        {
            var level = Board("23423", "34234", "11324", "23143", how == "blast" ? "3V234" : "34234");
            var block = new BlockData(x, y, type, items);
            block.dropTypes.AddRange(glasses.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(c => (DropType)int.Parse(c)));
            level.blocks.Add(block);
            level.targets.Add(new TargetData(TargetType.Smoothie, 99));
            PlayBoard(level);

            if (how == "blast") DoubleTap(1, 0);
            else Swap(2, 1, SquarePosition.Up);

            var at = SquarePosition.New(x, y);
            Assert.Equal(left, BlockManager.Instance.GetBlock(at)?.durability ?? 0);
            if (left == 0) Assert.True(at.squareModel.HasDrop());
            Assert.Equal(type == BlockType.SmoothieBlock ? block.dropTypes.Count - left : 0, Goal(TargetType.Smoothie));
        }

        // A wall (on a square's side) stays through a match beside it; a bomb's blast breaks it.
        [Fact]
        public void AWallIsBrokenByABlastNotByAMatch()
        {
            var level = Board("23423", "34234", "11324", "2B143", "34234");
            Cell(level, 1, 3).obstacles.Add(new ObstacleData(ObstacleType.WallDown));
            Cell(level, 4, 3).obstacles.Add(new ObstacleData(ObstacleType.WallDown));
            PlayBoard(level);

            Swap(2, 1, SquarePosition.Up);
            Assert.True(WallManager.Instance.IsWallBlockingBetween(SquarePosition.New(1, 3), SquarePosition.New(1, 2)));
            DoubleTap(1, 1);

            Assert.False(WallManager.Instance.IsWallBlockingBetween(SquarePosition.New(1, 3), SquarePosition.New(1, 2)));
            Assert.True(WallManager.Instance.IsWallBlockingBetween(SquarePosition.New(4, 3), SquarePosition.New(4, 2)));
        }
    

        // Jam spreads after a move to one neighbour square that holds a drop; not into a gap, an obstacle or
        // past a wall. The jam at (0,4) has only (0,3) open: (1,4) is a gap.
        [Fact]
        public void JamSpreadsAfterAMoveToAFreeNeighbour()
        {
            var level = Board("2#423", "34234", "11324", "23143", "34234");
            Cell(level, 0, 4).obstacles.Add(new ObstacleData(ObstacleType.Jam1));
            level.targets.Add(new TargetData(TargetType.Jam, 99));
            PlayBoard(level);

            Swap(2, 1, SquarePosition.Up);
            EngineLoop.RunSeconds(0.5f);
            Settle();

            Assert.Equal(ObstacleType.Jam1, ObstacleAt(0, 3));
            Assert.Equal(new[] { ObstacleType.Jam1, ObstacleType.Jam1 }, Obstacles());
        }

        // A gnome (2x1, on (0,2) and (1,2)) under biscuits is freed once the last biscuit over it
        // breaks: the line of colour 1 in row 2 breaks both, and the gnome flies to its goal. The
        // line's drops count once (the gnome's squares are cleared after the match).
        [Fact]
        public void AGnomeIsCollectedWhenNoBiscuitCoversIt()
        {
            var level = Board("23423", "34234", "11324", "23143", "34234");
            Cell(level, 0, 2).obstacles.Add(new ObstacleData(ObstacleType.Biscuit1));
            Cell(level, 1, 2).obstacles.Add(new ObstacleData(ObstacleType.Biscuit1));
            level.gnomes.Add(new GnomeData(1, 2, GnomeType.Gnome2x1H));
            level.targets.Add(new TargetData(TargetType.Gnome, 1));
            PlayBoard(level);
            Assert.Single(Object.FindObjectsOfType<GnomeController>());

            Swap(2, 1, SquarePosition.Up);

            Assert.Empty(Obstacles());
            Assert.Equal(1, Goal(TargetType.Gnome));
            Assert.Equal(3, Goal(TargetType.Color1));
            Assert.Empty(Object.FindObjectsOfType<GnomeController>());
        }

        // An almond held by honey (at (1,3), above the line of colour 1 in row 2) is freed when the
        // match beside it breaks the honey, and flies to its goal.
        [Fact]
        public void AnAlmondIsCollectedWhenItsHoneyBreaks()
        {
            var level = Board("23423", "34234", "11324", "23143", "34234");
            Cell(level, 1, 3).drop = new DropData(DropType.Almond);
            Cell(level, 1, 3).obstacles.Add(new ObstacleData(ObstacleType.Honey1));
            level.targets.Add(new TargetData(TargetType.Almond, 1));
            PlayBoard(level);

            Swap(2, 1, SquarePosition.Up);

            Assert.Equal(1, Goal(TargetType.Almond));
            Assert.DoesNotContain(DropType.Almond, Drops());
        }

        // Carpet spreads over a match one of whose cells has carpet: the carpet on (0,2) covers the
        // line of colour 1 in row 2, each new carpet square counts for the goal, and the carpet's edge
        // is drawn round the three squares (eight border pieces, four before).
        [Fact]
        public void CarpetSpreadsOverAMatchThatTouchesIt()
        {
            var level = Board("23423", "34234", "11324", "23143", "34234");
            Cell(level, 0, 2).obstacles.Add(new ObstacleData(ObstacleType.Carpet1));
            level.targets.Add(new TargetData(TargetType.Carpet, 99));
            PlayBoard(level);
            Assert.Equal(4, Object.FindObjectsOfType<CarpetBorderView>().Count(b => b.SpriteRef.sprite != null));

            Swap(2, 1, SquarePosition.Up);
            EngineLoop.RunSeconds(0.5f);
            Settle();

            Assert.Equal(new[] { 10, 11, 12 }, Enumerable.Range(0, 25).Where(i => CarpetManager.Instance.HasCarpet(SquarePosition.New(i % 5, i / 5))));
            Assert.Equal(2, Goal(TargetType.Carpet));
            Assert.Equal(8, Object.FindObjectsOfType<CarpetBorderView>().Count(b => b.SpriteRef.sprite != null));
        }
    }
}
