/*
 * Sets up a candle obstacle's idle animation from its obstacle type, and exposes two calls that
 * each play one destroy sound through its own sound component.
 */
using UnityEngine;
using TrashType = BelviRio.Match3.TrashType;

namespace Match3
{
    public class CandleObstacleView : ObstacleView
    {
        public Animator animator;

        public Match3SoundComponent destroy1Audio;
        public Match3SoundComponent destroy2Audio;

        /// <summary>
        /// Plays the state named from the type plus "Idle" (Candle2 gives "Candle2Idle"). Candle2
        /// starts at the beginning of the clip, and other types start at a random point. Update(0f)
        /// then applies that pose at once without advancing time.
        /// </summary>
        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;

            //周期开始值随机
            if (type == ObstacleType.Candle2)
            {
                animator.Play(type + "Idle", -1, 0);
            }
            else
            {
                animator.Play(type + "Idle", -1, Random.Range(0f, 1f));
            }
            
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
