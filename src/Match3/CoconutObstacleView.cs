/*
 * Shows a coconut obstacle's idle animation for its type, and exposes calls for a click sound and
 * two destroy sounds, each forwarding to its own sound component.
 */
using UnityEngine;
using TrashType = BelviRio.Match3.TrashType;

namespace Match3
{
    public class CoconutObstacleView : ObstacleView
    {
        public Animator animator;
        
        public Match3SoundComponent destroy1Audio;
        public Match3SoundComponent destroy2Audio;

        public Match3SoundComponent clickAudio;

        /// <summary>
        /// Enables the animator in case it was off, jumps to "&lt;type&gt;Idle" at time 0, and
        /// evaluates once so the pose shows before the next frame.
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
        
        public void PlayDestroy1Audio()
        {
            destroy1Audio.PlayAudio();
        }
        
        public void PlayDestroy2Audio()
        {
            destroy2Audio.PlayAudio();
        }
    }
}
