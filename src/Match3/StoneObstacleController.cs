/*
 * Controller for stone obstacles that adds nothing to ObstacleController.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class StoneObstacleController : ObstacleController
    {
        public StoneObstacleController() : base()
        {
        }
    }
}
