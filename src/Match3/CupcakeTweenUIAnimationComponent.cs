/*
 * Obstacle animation component with an inspector-set tweenTime, 0.5 by default.
 */
using UnityEngine;

namespace Match3
{
    public class CupcakeTweenUIAnimationComponent : ObstacleAnimationComponent
    {
        public float tweenTime = 0.5f;

        public CupcakeTweenUIAnimationComponent() : base()
        {
        }
    }
}
