/*
 * Animates a honey obstacle by type, spawns bee objects at its position, and plays its bee, honey
 * and two flower sounds. SetObstacleType sets the look, and the other methods are separate
 * one-shot actions.
 */
using UnityEngine;
using TrashType = BelviRio.Match3.TrashType;

namespace Match3
{
    public class HoneyObstacleView : ObstacleView
    {
        public Animator animator;
        public GameObject beePrefab;

        public Match3SoundComponent beeAudio;
        public Match3SoundComponent honeyAudio;
        
        public Match3SoundComponent flower1Audio;
        public Match3SoundComponent flower2Audio;


        /// <summary>
        /// Only Honey6 gets a random start point in its idle cycle, and every other honey type
        /// starts its "&lt;type&gt;Idle" state at 0. Update(0f) then applies the chosen frame
        /// immediately.
        /// </summary>
        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;

            //周期开始值随机
            if (type == ObstacleType.Honey6)
            {
                animator.Play(type + "Idle", -1, Random.Range(0f, 1f));
            }
            else
            {
                animator.Play(type + "Idle", -1, 0);
            }
            
            animator.Update(0f);
        }

        /// <summary>
        /// Spawns a bee through TrashMan at this obstacle's position with no rotation, and the view
        /// keeps no reference to it.
        /// </summary>
        public void CreateBee()
        {
            TrashMan.spawn(beePrefab, transform.position, Quaternion.identity);
        }
        
        public void PlayBeeAudio()
        {
            beeAudio.PlayAudio();
        }
        
        public void PlayFlower1Audio()
        {
            flower1Audio.PlayAudio();
        }
        
        public void PlayFlower2Audio()
        {
            flower2Audio.PlayAudio();
        }
        
        public void PlayHoneyAudio()
        {
            honeyAudio.PlayAudio();
        }
    }
}
