/*
 * Animates a breadster's idle state, plays its action sound, and scales the draw order it is given
 * across all its child renderers.
 */
using Match3.Service.Sound;
using UnityEngine;

namespace Match3
{
	public class BreadsterObstacleView : ObstacleView
	{
		public Animator animator;

		public Match3SoundComponent actionAudio;

		public override void SetObstacleType(ObstacleType type)
		{
			animator.enabled = true;
			// The random normalized start time means several breadsters on the board do not run
			// their idle loops in step.
			animator.Play(type.ToString() + "Idle", -1, Random.Range(0F, 1F));
			animator.Update(0F);
		}
		
		public void PlayActionAudio()
		{
			actionAudio.PlayAudio();
		}

		public override void SetOrderLayer(int order)
		{
			// The order is multiplied by 10 and added to every sorting order under this transform,
			// leaving room between neighbouring squares for the breadster's own layered parts.
			SortingLayerUtils.IncreaseAllSortingOrders(transform, order*10);
		}
	}
}
