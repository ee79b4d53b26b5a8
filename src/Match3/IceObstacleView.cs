/*
 * Plays an ice obstacle's idle animation for its type, and two destroy sounds through separate
 * sound components.
 */
using UnityEngine;
using TrashType = BelviRio.Match3.TrashType;

namespace Match3
{
    public class IceObstacleView : ObstacleView
    {
        public Animator animator;
        
        public Match3SoundComponent destroy1Audio;
        public Match3SoundComponent destroy2Audio;

        /// <summary>
        /// Enables the animator, starts "&lt;type&gt;Idle" from the beginning, and forces an
        /// immediate zero-time update so the pose matches the type this frame.
        /// </summary>
        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            animator.Play(type + "Idle", -1, 0);
            animator.Update(0f);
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
