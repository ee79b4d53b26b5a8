/*
 * Jam obstacle model that keeps its board square and reacts only to Default or DropDestroy
 * triggers.
 */
using UnityEngine;

namespace Match3
{
    public class JamObstacleModel : ObstacleModel
    {
        public SquarePosition position;
        public JamObstacleModel(SquarePosition position) : base()
        {
            this.position = position;
        }
        public override bool CheckTriggerSource(TriggerSource source)
        {
            return source == TriggerSource.Default || source == TriggerSource.DropDestroy;
        }
    }
}
