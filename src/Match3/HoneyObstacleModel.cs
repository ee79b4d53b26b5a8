/*
 * Honey obstacle model that keeps its square. It always accepts Default triggers, and accepts
 * DropDestroy triggers only when the board does not report that square as locked. Every other
 * source is refused.
 */
using UnityEngine;

namespace Match3
{
    public class HoneyObstacleModel : ObstacleModel
    {
        public SquarePosition position;
        public HoneyObstacleModel(SquarePosition position) : base()
        {
            this.position = position;
        }
        public override bool CheckTriggerSource(TriggerSource source)
        {
            if (source == TriggerSource.Default)
            {
                return true;
            }
            else if (source == TriggerSource.DropDestroy)
            {
                if (!BoardManager.Instance.IsLocked(position))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
