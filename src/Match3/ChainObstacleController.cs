namespace Match3
{
    /// <summary>
    /// Chain obstacle controller; a chain shaken by a nearby blast plays its click state (the
    /// base AnimateClick), and breaks through the base destroy and decrease animations.
    /// </summary>
    public class ChainObstacleController : ObstacleController
    {
    }
}
