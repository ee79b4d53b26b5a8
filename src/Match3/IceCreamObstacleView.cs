/*
 * Has only an animator: setting the type plays "<type>Idle" from the start and evaluates it
 * immediately, and there are no sounds.
 */
using UnityEngine;
using TrashType = BelviRio.Match3.TrashType;

namespace Match3
{
    public class IceCreamObstacleView : ObstacleView
    {
        public Animator animator;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            animator.Play(type + "Idle", -1, 0);
            animator.Update(0f);
        }
    }
}
