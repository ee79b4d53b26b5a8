/*
 * Stone obstacle model that reacts only to power-up triggers.
 */
using UnityEngine;

namespace Match3
{
    public class StoneObstacleModel : ObstacleModel
    {
        public StoneObstacleModel() : base()
        {
        }

        public override bool CheckTriggerSource(TriggerSource source)
        {
            return source == TriggerSource.PowerUp;
        }
    }
}
