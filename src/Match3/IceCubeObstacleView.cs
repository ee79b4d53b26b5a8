using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Runs an ice cube obstacle's idle animation by type, and plays its click and break sounds.
    /// </summary>
    public class IceCubeObstacleView : ObstacleView
    {
        public Animator animator;
        
        public Match3SoundComponent clickAudio;
        public Match3SoundComponent breakAudio;
        

        /// <summary>
        /// Layer -1 plays the first state found with the name "&lt;type&gt;Idle", starting at
        /// normalized time 0. It then evaluates once so the change shows right away.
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
