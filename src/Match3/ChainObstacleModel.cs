/*
 * Obstacle model that a trigger can act on only when its source is Default or Merge.
 */
using UnityEngine;

namespace Match3
{
    public class ChainObstacleModel : ObstacleModel
    {
        public ChainObstacleModel() : base()
        {
        }

        public override bool CheckTriggerSource(TriggerSource source)
        {
            return source == TriggerSource.Default || source == TriggerSource.Merge;
        }
    }
}
