/*
 * Jam obstacles ignore type changes: SetObstacleType leaves the view as it is.
 */
using UnityEngine;
using TrashType = BelviRio.Match3.TrashType;

namespace Match3
{
    public class JamObstacleView : ObstacleView
    {
        public override void SetObstacleType(ObstacleType type)
        {
        }
    }
}
