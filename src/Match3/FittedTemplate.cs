namespace Match3
{
    /// <summary>
    /// A template placed on the board around a square: offsetPosition is the template cell that
    /// lies on that square, so each cell p of the template covers square + p - offsetPosition.
    /// </summary>
    public class FittedTemplate
    {
        public MatchTemplate template;
        public SquarePosition offsetPosition;
    }
}
