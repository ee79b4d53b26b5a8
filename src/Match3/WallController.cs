/*
 * Binds a wall model to its view and plays the wall's destruction, so SetModel must run before
 * AnimateDestroy reads the model. Walls whose two squares share a row play DestroyVertical and
 * other walls play DestroyHorizontal, restarted from the beginning. Both callbacks are then handed
 * to the animation component.
 */
using System;
using UnityEngine;

namespace Match3 {
	public class WallController : MonoBehaviour {
		public WallView wallView;
		public Animator animator;
		public WallAnimationComponent animationComponent;
		protected WallModel wallModel;

		public virtual void SetModel(WallModel wallModel) {
			this.wallModel = wallModel;
			wallView.SetWall(wallModel);
		}

		public void AnimateDestroy(Action onConnectorUpdate, Action onComplete) {
			if ((wallModel.primaryPosition - wallModel.secondaryPosition).row == 0) {
				animator.Play("DestroyVertical", -1, 0f);
			} else {
				animator.Play("DestroyHorizontal", -1, 0f);
			}

			animationComponent.RegisterConnectorUpdateEvent(onConnectorUpdate);
			animationComponent.RegisterAnimationCompleteEvent(onComplete);
		}
	}
}
