/*
 * Obstacle model whose accepted triggers depend on its type: Candle1 takes Default or Neighbor
 * triggers, and any other type only power-ups.
 */
using UnityEngine;

namespace Match3
{
    public class CandleObstacleModel : ObstacleModel
    {
        public CandleObstacleModel() : base()
        {
        }

        public override bool CheckTriggerSource(TriggerSource source)
        {
            if (type == ObstacleType.Candle1)
            {
                return source == TriggerSource.Default || source == TriggerSource.Neighbor;
            }
            else
            {
                return source == TriggerSource.PowerUp;
            }
        }
    }
}
