namespace Match3
{
    /// <summary>
    /// Obstacle animation component that adds a tunable tween duration for the breadster piece
    /// flying to the goal panel.
    /// </summary>
    public class BreadTweenUIAnimationComponent : ObstacleAnimationComponent
    {
        /// <summary>
        /// Tween duration in seconds.
        /// </summary>
        public float tweenTime = 0.5f;
    }
}
