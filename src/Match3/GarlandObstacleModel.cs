/*
 * Obstacle model that keeps its board square and reacts to Default or Neighbor triggers.
 */
using UnityEngine;

namespace Match3
{
    public class GarlandObstacleModel : ObstacleModel
    {
        public SquarePosition position;

        public GarlandObstacleModel(SquarePosition position) : base()
        {
            this.position = position;
        }

        public override bool CheckTriggerSource(TriggerSource source)
        {
            return source == TriggerSource.Default || source == TriggerSource.Neighbor;
        }
    }
}
