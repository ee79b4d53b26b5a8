/*
 * Describes one fall: start square, end square, and whether it is diagonal.
 */
namespace Match3
{
    public class GravityPath
    {
        public SquarePosition from;
        public SquarePosition to;
        public bool isSide;
    }
}
