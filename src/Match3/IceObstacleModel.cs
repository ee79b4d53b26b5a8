/*
 * Obstacle model that a trigger can act on only when its source is Default, Match or Merge.
 */
using UnityEngine;

namespace Match3
{
    public class IceObstacleModel : ObstacleModel
    {
        public IceObstacleModel() : base()
        {
        }

        public override bool CheckTriggerSource(TriggerSource source)
        {
            return source == TriggerSource.Default || source == TriggerSource.Match || source == TriggerSource.Merge;
        }
    }
}
