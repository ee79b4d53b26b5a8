using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// One shape that clears: its cells relative to the shape's origin, the power-up it leaves
    /// (None for a plain match) and its priority when several shapes fit the same square.
    /// </summary>
    public class MatchTemplate
    {
        public List<SquarePosition> positions = new List<SquarePosition>();
        public DropType powerUp = DropType.None;
        public int priority;
    }
}
