/*
 * Obstacle model that keeps the board square it was created for and reacts only to power-up
 * triggers.
 */
using UnityEngine;

namespace Match3
{
    public class BlackBoxObstacleModel : ObstacleModel
    {
        public SquarePosition position;

        public BlackBoxObstacleModel(SquarePosition position) : base()
        {
            this.position = position;
        }

        public override bool CheckTriggerSource(TriggerSource source)
        {
            return source == TriggerSource.PowerUp;
        }
    }
}
