/*
 * Plays a garland obstacle's idle animation for its type, and its single destroy sound.
 */
using UnityEngine;

namespace Match3
{
    public class GarlandObstacleView : ObstacleView
    {
        public Animator animator;
        
        public Match3SoundComponent destroyAudio;


        /// <summary>
        /// Starts "&lt;type&gt;Idle" from the beginning, and Update(0f) applies that pose
        /// immediately.
        /// </summary>
        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            animator.Play(type + "Idle", -1, 0);
            animator.Update(0f);
        }
        
        public void PlayDestroyAudio()
        {
            destroyAudio.PlayAudio();
        }
    }
}
