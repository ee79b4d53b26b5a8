/*
 * Shows a box obstacle through Animator states named after its type, and exposes three sound hooks
 * for click and destroy effects.
 */
using Match3.Service.Sound;
using UnityEngine;

namespace Match3
{
	public class BoxObstacleView : ObstacleView
	{
		public Animator animator;

		public Match3SoundComponent destroy1Audio;
		public Match3SoundComponent destroy2Audio;
		public Match3SoundComponent clickAudio;

		public override void SetObstacleType(ObstacleType type)
		{
			animator.enabled = true;
			// The state name is the type's name plus "Idle" (Box3 gives "Box3Idle"), started at
			// normalized time 0; Update(0F) applies that first frame now rather than on the next
			// tick.
			animator.Play(type.ToString() + "Idle", -1, 0F);
			animator.Update(0F);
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
