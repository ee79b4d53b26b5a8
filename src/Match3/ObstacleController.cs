/*
 * Drives one obstacle on the board: SetModel hands the same model to the controller and its view,
 * UpdateView and SetOrderLayer push type and draw order to the view, and the Animate* methods play
 * Animator states named after the obstacle type. Destroy and decrease go through Animate, which
 * ties the animation component's sprite-change, start-fall and completion events to caller
 * callbacks. The completion still owed is kept in immediateCompleteAnimation, and any new
 * animation or Clear runs it first, so one animation's callbacks finish before the next starts.
 * SetModel must come before any call that reads the model.
 */
using Match3.Service.Sound;
using System;
using UnityEngine;

namespace Match3
{
	public class ObstacleController : MonoBehaviour
	{
		public ObstacleView obstacleView;
		public ObstacleAnimationComponent animationComponent;
		public Animator animator;

		protected ObstacleModel obstacleModel;
		
		public void SetModel(ObstacleModel obstacleModel)
		{
			this.obstacleModel = obstacleModel;
         obstacleView.SetModel(obstacleModel);
		}

		public void UpdateView()
		{
			obstacleView.SetObstacleType(obstacleModel.type);
		}

		/// <summary>
		/// Only models with a cumulative flag get a new order; otherwise the view keeps its order.
		/// For a level 8 wide and 9 high, col 3, row 2 and baseSortingOrder 5: BL2TR gives 3 + 8*2
		/// + 5 = 24, and TL2BR gives 3 + 8*(9-2) + 5 = 64, so order rises with row in the first and
		/// falls with row in the second.
		/// </summary>
		public void SetOrderLayer(SquarePosition position)
		{
			if (obstacleModel.enableCumulativeLayerOrderBL2TR)
			{
				obstacleView.SetOrderLayer(position.col + LevelManager.Instance.currentLevel.width * position.row + obstacleView.baseSortingOrder);
			}
			else if (obstacleModel.enableCumulativeLayerOrderTL2BR)
			{
				obstacleView.SetOrderLayer(position.col + LevelManager.Instance.currentLevel.width * (LevelManager.Instance.currentLevel.height - position.row) + obstacleView.baseSortingOrder);
			}
		}

		/// <summary>
		/// Takes the obstacle off the board model at once while its destroy animation plays. The
		/// square stays locked until nearEnd. nearEnd then credits the target: Stone and IceCream
		/// targets get a drop tween, Candle gets a candle tween, and any other type adds 1
		/// directly.
		/// </summary>
		public virtual void AnimateDestroy(SquarePosition position)
		{
			// The onComplete lambda captures this variable and reads it only when it runs. That
			// happens after the removal below, so it sees the new id if the container was removed,
			// and Guid.Empty otherwise.
			Guid containerId = Guid.Empty;

			SquareModel square = BoardManager.Instance.GetSquare(position);
			BoardManager.Instance.LockSquare (position, position.ToString () + " ObstacleRemove");

			// The view leaves its container's hierarchy before the container may be removed below,
			// so the animation can finish under animationsRoot.
			transform.SetParent(BoardManager.Instance.animationsRoot);

			Animate(() =>
			{
				BoardManager.Instance.UnlockSquare (position, position.ToString () + " ObstacleRemove");
				TargetType targetType =  ObstacleManager.Instance.GetTargetTypeForObstacle(obstacleModel.type);
				if(targetType == TargetType.Stone || targetType == TargetType.IceCream)
				{
					TargetManager.Instance.CreateDropTween(position, targetType);
				}
				else if(targetType == TargetType.Candle)
				{
					TargetManager.Instance.CreateCandleTween(position, targetType);
				}
				else
				{
					TargetManager.Instance.AddToTarget(targetType, 1);
				}

				// Only a Honey1 destroyed over a drop updates the honey borders. An Almond drop
				// under it is destroyed too, with a tween for the returned object when it is not
				// null and a gravity check at the end.
				if(obstacleModel.type == ObstacleType.Honey1 && square.HasDrop())
				{
					ObstacleManager.Instance.honeyBordersController.UpdateBordersAt(position);

					if(square.container.drop.type == DropType.Almond)
					{ 
						DropManager.Instance.DestroyAlmond(position, () => {},
							(almondObj) => {

								if(almondObj != null){
									TargetManager.Instance.CreateAlmondTween(almondObj);
								}
							} ,
							()=> {
								GravityManager.Instance.CheckSquareGravity(position);
							});
					}
				}
			}, () => {
				// When no prior obstacle is left on the square, or this one is movable and
				// matchable, a local match check runs first and gravity runs only if nothing
				// matched; otherwise gravity is checked directly.
				if(ObstacleManager.Instance.GetPriorObstacle(position)==null || (obstacleModel.isMovable && obstacleModel.allowMatch))
				{
					if (!MatchManager.Instance.CheckLocalMatch(position))
					{
						GravityManager.Instance.CheckSquareGravity(position);
					}

				}
				else
				{
					GravityManager.Instance.CheckSquareGravity(position);
				}
			}, () =>
			{
				// Clear runs any completion still pending before the object goes back to the pool.
				// DestroyContainerOf then gets the captured id, which is Guid.Empty when the
				// container was kept.
				Clear();

				TrashMan.despawn(gameObject);

				ContainerManager.Instance.DestroyContainerOf(containerId);
			});

			// These removals happen right after Animate is set up, so HasDrop and HasObstacle
			// below already see the square without this obstacle.
			square.container.RemoveObstacleModel(obstacleModel);
			ContainerManager.Instance.GetContainerController(position).obstacleControllers.Remove(obstacleModel);

			if (!square.HasDrop() && !square.HasObstacle()) {
				containerId = ContainerManager.Instance.RemoveContainerAt (square);
			} else {
				ContainerManager.Instance.GetContainerController (square).containerView.UpdateView ();
			}
		}

		/// <summary>
		/// At nearEnd the container view is refreshed, skipped when the square has no controller,
		/// and movable obstacles get a gravity check. On completion, a movable matchable obstacle
		/// triggers a local match check; startFall does nothing here.
		/// </summary>
		public virtual void AnimateDecrease(SquarePosition position)
		{
			Animate(() =>
			{
				SquareModel square = BoardManager.Instance.GetSquare(position);

				ContainerController container = ContainerManager.Instance.GetContainerController(square);
				if (container != null)
				{
					container.containerView.UpdateView();
				}

				if (obstacleModel.isMovable)
				{
					GravityManager.Instance.CheckSquareGravity(position);
				}
			}, () =>
			{
				
			}, () =>
			{
				if (obstacleModel.isMovable && obstacleModel.allowMatch)
				{
					MatchManager.Instance.CheckLocalMatch(position);
				}
			});
		}

		/// <summary>
		/// nearEnd runs at most once, from the sprite-change event or from completion, whichever
		/// comes first. onComplete runs when the completion event fires, or earlier if a later
		/// animation call or Clear forces the pending completion.
		/// </summary>
		public virtual void Animate(Action nearEnd, Action startFall, Action onComplete)
		{
			PrepareAnimation();

			// The state is the bare type name, so a Box2 model plays "Box2".
			animator.Play(obstacleModel.type.ToString(), -1, 0F);
			animator.Update(0F);

			bool isNearEndCalled = false;

            string trackerKey = AnimationTracker.Instance.RegisterAnimation(this.gameObject,"ObstacleDestroy " + obstacleModel.type);

			animationComponent.RegisterChangeSpriteEvent(() =>
			{
				isNearEndCalled = true;
				nearEnd();
			});

			animationComponent.RegisterStartFallEvent(() =>
			{
				startFall();
			});


			// It nulls itself first, so it cannot run twice if onComplete starts another animation
			// or calls Clear.
			immediateCompleteAnimation = () =>
			{
				immediateCompleteAnimation = null;

				if (!isNearEndCalled)
				{
					isNearEndCalled = true;
					nearEnd();
				}

				animationComponent.ClearEvents();
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				
				onComplete();
			};

			animationComponent.RegisterAnimationCompleteEvent(() =>
			{
				immediateCompleteAnimation();
			});
		}

		public void AnimateClick()
		{
			PrepareAnimation();

			animator.Play(obstacleModel.type.ToString() + "Click", -1, 0F);
			animator.Update(0F);
		}

		public void AnimateHint()
		{
			PrepareAnimation();

			animator.Play(obstacleModel.type.ToString() + "Hint", -1, 0F);
			animator.Update(0F);
		}

		public void AnimateIceCreamFallStop()
		{
			PrepareAnimation();

			animator.Play(obstacleModel.type.ToString() + "FallStop", -1, 0F);
			animator.Update(0F);
		}

		public void FreezeAnimation()
		{
			PrepareAnimation();

			animator.Play("Freeze", -1, 0F);
			animator.Update(0F);
		}

		/// <summary>
		/// Only the Freeze state is left for idle; any other running state keeps playing.
		/// </summary>
		public void ContinueIdle()
		{
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("Freeze"))
			{
				PrepareAnimation();

				animator.Play(obstacleModel.type + "Idle", -1, 0F);
				animator.Update(0F);
			}
		}

		public void ResetAnimation()
		{
			PrepareAnimation();

			animator.Play(obstacleModel.type + "Idle", -1, 0F);
			animator.Update(0F);
		}

		/// <summary>
		/// Set only by Animate and cleared before it runs; a non-null value means an animation's
		/// callbacks are still owed.
		/// </summary>
		private Action immediateCompleteAnimation;

		protected void PrepareAnimation()
		{
			if (immediateCompleteAnimation != null)
			{
				Action pendingAnimation = immediateCompleteAnimation;
				immediateCompleteAnimation = null;
				pendingAnimation();
			}
		}

		public void Clear()
		{
			if (immediateCompleteAnimation != null)
			{
				Action pendingAnimation = immediateCompleteAnimation;
				immediateCompleteAnimation = null;
				pendingAnimation();
			}
		}
	}
}
