/*
 * Drives a chain obstacle's idle animation by type, and plays its click and break sounds on
 * request.
 */
using UnityEngine;

namespace Match3
{
    public class ChainObstacleView : ObstacleView
    {
        public Animator animator;

        public Match3SoundComponent clickAudio;
        public Match3SoundComponent breakAudio;

        /// <summary>
        /// Restarts the "&lt;type&gt;Idle" state at normalized time 0 and evaluates it immediately,
        /// so the first frame already shows that pose.
        /// </summary>
        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            animator.Play(type + "Idle", -1, 0);
            animator.Update(0f);
        }

        public void PlayClickAudio()
        {
            clickAudio.PlayAudio();
        }

        public void PlayBreakAudio()
        {
            breakAudio.PlayAudio();
        }
    }
}
