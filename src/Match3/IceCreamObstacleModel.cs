/*
 * Obstacle model that a trigger can act on only when its source is Default or Neighbor.
 */
using UnityEngine;

namespace Match3
{
    public class IceCreamObstacleModel : ObstacleModel
    {
        public IceCreamObstacleModel() : base()
        {
        }

        public override bool CheckTriggerSource(TriggerSource source)
        {
            return source == TriggerSource.Default || source == TriggerSource.Neighbor;
        }
    }
}
