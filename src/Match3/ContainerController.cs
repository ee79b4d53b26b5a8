/*
 * Drives the on-screen animations of one board container. These cover falls along a key-indexed
 * curve, swaps, shakes, portal scaling, landing and spawn clips, and destroy effects that it hands
 * to its drop controller. Tweens run through DOTween, while animator clips finish when
 * containerAnimationComponent raises its completion event. The running tween is held in
 * currentSequence and the pending finisher in immediateCompleteAnimation. Any animation that
 * starts with PrepareAnimation, and any call to Clear, kills that tween and runs that finisher, so
 * an interrupted fall or swap still invokes its callbacks. The model's drop and obstacles decide
 * which path runs.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	public class ContainerController : MonoBehaviour
	{
		[NonSerialized]
		public ContainerModel containerModel;

		[NonSerialized]
		public ContainerView containerView;

		[NonSerialized]
		public DropController dropController;

		/// <summary>
		/// Looked up by obstacle model when a coconut or ice cream obstacle needs its own landing
		/// reaction.
		/// </summary>
		[NonSerialized]
		public Dictionary<ObstacleModel, ObstacleController> obstacleControllers = new Dictionary<ObstacleModel, ObstacleController>();

		/// <summary>
		/// Turned opposite to this transform in the directional swap and shake clips. The clip's
		/// motion points the right way while the content's net rotation stays a multiple of 360
		/// degrees.
		/// </summary>
		public Transform contentRoot;

		public GameObject swapParticlePrefab;

		public GameObject singleSwapParticlePrefab;

		public ContainerAnimationComponent containerAnimationComponent;

		public Animator animator;

		public Animator fallStopAnimator;

		/// <summary>
		/// Key times are used both as tween seconds and as the curve input, and key values as
		/// distance travelled. AnimateTo and the portal animations index keys up to keyLimit.
		/// </summary>
		public AnimationCurve fallCurve;

		/// <summary>
		/// Tween that currently owns the container, either a fall or a shake. Shakes refuse to
		/// start while it is set, and PrepareAnimation and Clear kill it.
		/// </summary>
		Sequence currentSequence;

		/// <summary>
		/// Finisher of the running fall or animator clip. It unregisters the tracker entry,
		/// restores the end state and invokes the caller's callbacks, and it nulls itself so it
		/// runs once.
		/// </summary>
		Action immediateCompleteAnimation;

		/// <summary>
		/// Highest fallCurve key index a fall may end on. The portal animations read up to four
		/// keys past their index, so they cap that index at keyLimit - 4.
		/// </summary>
		private int keyLimit = 80;

		/// <summary>
		/// True from the start of AnimateTo until the fall completes or its finisher runs.
		/// AnimateFireworkShake is skipped while it is set.
		/// </summary>
		[NonSerialized]
		public bool isMoving;

		/// <summary>
		/// Curve key where the previous fall ended. AnimateTo starts from it and writes its end
		/// index back, so chained falls continue along the curve instead of restarting.
		/// </summary>
		public int lastCurveIndex;

		/// <summary>
		/// Endpoints of the most recent AnimateTo, kept so AnimateFallStop can choose the straight,
		/// left or right landing clip.
		/// </summary>
		private SquarePosition preFrom = SquarePosition.Self;

		private SquarePosition preTo = SquarePosition.Self;

		/// <summary>
		/// Delay after a fall starts before its nearEnd callback runs, whatever the length of the
		/// fall.
		/// </summary>
		public float fallAnimationReleaseTime = 0.075f;

		public void SetModel(ContainerModel containerModel)
		{
			this.containerModel = containerModel;
		}

		/// <summary>
		/// 用指定路径内移动动画
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="nearEnd">Near end.</param>
		/// <param name="onComplete">On complete.</param>
		/// <param name="matchCheck">Match check.</param>
		public void AnimateTo(GravityPath path, Action nearEnd, Action onComplete, Action matchCheck)
		{
			// Settles any previous animation first, which may run that animation's finisher and
			// callbacks before this fall is set up.
			PrepareAnimation();
			SquarePosition from = path.from;
			SquarePosition to = path.to;
			preFrom = from;
			preTo = to;
			// The tracker key includes both squares and is unregistered on whichever completion
			// path runs.
			var trackerKey = AnimationTracker.Instance.RegisterAnimation("AnimateTo" + from.ToString() + to.ToString());
			// 记录目前处于移动状态
			isMoving = true;
			// 在近结束的时刻执行最近节点的动画
			DOTween.Sequence().AppendInterval(fallAnimationReleaseTime).OnComplete(() =>
			{ nearEnd(); });

			// 遍历整个移动动画序列
			currentSequence = DOTween.Sequence();
			// Example: with lastCurveIndex 8 and a straight fall of 3 rows, the slice runs from
			// key 8 to key 8 + 3 * 4 = 20.
			int currentStart = lastCurveIndex;
			float currentTotalDuration = 0f;
			// 用于表示每下落一行需要的动画序列下标差值。竖直移动为4，斜向移动为6。
			int otherCol;
			if (to.col - from.col != 0)
			{
				otherCol = 6;
			}
			else
			{
				otherCol = 4;
			}
			// 如果 下落的行数乘以从第一行到最后一行需要的动画序列下标差值 = 总差值超过总下标，那么就把初始值向把总差值扣减到与总下标重合
			int currentEnd = currentStart + System.Math.Abs(to.row - from.row) * otherCol;
			// When the end would pass keyLimit, the slice is shifted back to end exactly at
			// keyLimit and keeps its length. For example, start 76 with two straight rows gives
			// end 84, so the slice becomes 72 to 80. If the start is smaller than the overshoot,
			// both indices stay as computed.
			if (currentStart + System.Math.Abs(to.row - from.row) * otherCol > keyLimit)
			{
				if (currentStart - (currentStart + System.Math.Abs(to.row - from.row) * otherCol - keyLimit) >= 0)
				{
					currentStart = currentStart - (currentEnd - keyLimit);
					currentEnd = keyLimit;
				}
			}
			float normalizer = 1f;
			Vector3 direction = Vector3.down;
			// 考虑j斜向下移动。
			if (to.col - from.col != 0)
			{
				if (to.col - from.col > 0)
					direction = (Vector3.down + Vector3.right).normalized;
				else
					direction = (Vector3.down + Vector3.left).normalized;
				// With otherCol 6 this is √2 / 1.5 ≈ 0.943, which scales the curve distance along
				// the unit diagonal direction; straight falls keep 1.
				normalizer = Mathf.Sqrt(2) / (0.25f * otherCol);
			}
			// The start key's value is subtracted in the tween so the offset from fromPos begins
			// at zero.
			float startTime = fallCurve.keys[currentStart].value;
			float startProgress = fallCurve.keys[currentStart].time;
			float endProgress = fallCurve.keys[currentEnd].time;
			// The tween is linear and lasts exactly the span of key times, so t advances one curve
			// unit per second.
			float progressDuration = endProgress - startProgress;
			currentTotalDuration += progressDuration;
			Vector3 fromPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(from);
			Vector3 toPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(to);
			currentSequence
					.Append(DOVirtual.Float(startProgress, endProgress, progressDuration, t =>
					{
						// Each step maps progress back through the curve to a distance from
						// fromPos. The final position is where the end key's value puts it, not a
						// snap to toPos.
						transform.position = (fromPos + (fallCurve.Evaluate(t) - startTime) * direction * normalizer);
					}).SetEase(Ease.Linear));
			currentStart = currentEnd;
			// Stored so the next fall starts at the key where this one ended.
			lastCurveIndex = currentStart;
			// Normal completion mirrors the finisher but leaves the match check to the timer
			// below.
			currentSequence.OnComplete(() =>
			{
				immediateCompleteAnimation = null;
				currentSequence = null;
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				isMoving = false;
				onComplete();
			});
			// 用于控制匹配检查回调函数在本方法内只会被执行一次，将匹配检查单位在规定动画周期后立即执行
			bool matchCheckCalled = false;
			// The match check runs 0.4 s after the fall's duration unless the finisher already ran
			// it. This timer is not killed when the fall is interrupted, so the flag keeps the
			// check to one call.
			DOTween.Sequence().AppendInterval(currentTotalDuration + 0.4f)
				.OnComplete(() =>
				{
					if (!matchCheckCalled)
					{
						matchCheckCalled = true;
						matchCheck();
					}
				});
			/// 使当前动画立即结束
			immediateCompleteAnimation = () =>
			{
				// 确保匹配检查单位被执行一次
				if (!matchCheckCalled)
				{
					matchCheckCalled = true;
					matchCheck();
				}
				immediateCompleteAnimation = null;
				currentSequence = null;
				AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				isMoving = false;
				onComplete();
			};
		}

		/// <summary>
		/// 方格中滚动动画
		/// </summary>
		/// <param name="isGeneratorSpawn">If set to <c>true</c> is generator spawn.</param>
		/// <param name="isGeneratorType">If set to <c>true</c> is generator type.</param>
		public void AnimateSpawn(bool isGeneratorSpawn, bool isGeneratorType)
		{
			// A generator spawn of a generator type uses this container's animator. Any other
			// spawn goes to the drop only when a drop is present with no obstacle; otherwise
			// nothing plays.
			if (isGeneratorSpawn && isGeneratorType)
			{
				AnimateGeneratorSpawn();
			}
			else if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop())
			{
				dropController.AnimateBorn(isGeneratorSpawn);
			}
		}

		/// <summary>
		/// 进入传送门
		/// </summary>
		public void AnimatePortalIn()
		{
			// Capping at keyLimit - 4 keeps the reads below within index keyLimit. The shrink to
			// zero lasts as long as the curve's next two key intervals.
			int keyCurrent = Math.Min(keyLimit - 4, lastCurveIndex);
			float timeCurrent = fallCurve.keys[keyCurrent].time;
			// 传送门入口前一段时间的位置
			float timeBefore = fallCurve.keys[keyCurrent + 2].time;
			transform.localScale = Vector3.one;
			DOTween.Sequence().Append(transform.DOScale(Vector3.zero, timeBefore - timeCurrent));
		}

		/// <summary>
		/// 离开传送门
		/// </summary>
		public void AnimatePortalOut()
		{
			int keyCurrent = Math.Min(keyLimit - 4, lastCurveIndex);
			float timeCurrent = fallCurve.keys[keyCurrent].time;
			// 传送门入口前一段时间的位置
			float timeBefore = fallCurve.keys[keyCurrent + 1].time;
			// The container stays at zero scale for one key interval, then grows back to full size
			// over the following three.
			float timeAfter = fallCurve.keys[keyCurrent + 4].time;
			transform.localScale = Vector3.zero;
			DOTween.Sequence().AppendInterval(timeBefore - timeCurrent).Append(transform.DOScale(Vector3.one, timeAfter - timeBefore));
		}

		/// <summary>
		/// 方块出生的动画
		/// </summary>
		public void AnimateGeneratorSpawn()
		{
			PrepareAnimation();
			PlayAnimation("GeneratorSpawn");
		}

		/// <summary>
		/// 方块下落停止时的动作
		/// </summary>
		/// <param name="preFrom">Pre from.</param>
		/// <param name="preTo">Pre to.</param>
		public void AniamteDropFallStop(SquarePosition preFrom, SquarePosition preTo)
		{
			// CookieAnimal1 drops restart their own animation before the landing clip plays.
			if (containerModel.HasDrop() && containerModel.drop.type == DropType.CookieAnimal1)
			{
				dropController.ResetAnimation();
			}
			// Same column means a straight fall, and a positive column change means the drop came
			// down to the right.
			if (preTo.col == preFrom.col)
			{
				PlayFallStopAnimation("DropFallStop");
			}
			else if (preTo.col - preFrom.col > 0)
			{
				PlayFallStopAnimation("DropFallStopRight");
			}
			else
			{
				PlayFallStopAnimation("DropFallStopLeft");
			}
		}

		/// <summary>
		/// 冰块完成单位近下落动画
		/// </summary>
		public void AnimateIceCubeFallStop()
		{
			// Ice cube, coconut, honey and hint clips all share fallStopAnimator, so starting one
			// cuts off any clip still playing there.
			PlayFallStopAnimation("IceCubeFallStop");
		}

		/// <summary>
		/// 冰块提示消失时的动画
		/// </summary>
		public void AnimateIceCubeHint()
		{
			PlayFallStopAnimation("IceCubeHint");

		}

		/// <summary>
		/// 冰块破碎动画
		/// </summary>
		public void AnimateIceCubeBreak()
		{
			PlayFallStopAnimation("IceCubeBreak");
		}

		/// <summary>
		/// 椰子下落时的动画
		/// </summary>
		public void AnimateCoconutFallStop()
		{
			PlayFallStopAnimation("CoconutFallStop");
		}

		/// <summary>
		/// 蜂蜜动画
		/// </summary>
		public void AnimateHoneyClick()
		{
			PlayFallStopAnimation("HoneyClick");
		}

		/// <summary>
		/// 抖动动画
		/// </summary>
		/// <param name="effectPosition">Effect position.</param>
		/// <param name="selfPosition">Self position.</param>
		/// <param name="parameters">Parameters.</param>
		public void AnimateShakeAway(SquarePosition effectPosition, SquarePosition selfPosition, ContainerShakeAwayParameters parameters)
		{
			// Skipped while a fall, shake or animator clip still owns the container, so a shake
			// never interrupts them.
			if (immediateCompleteAnimation != null || currentSequence != null)
				return;
			Vector3 fromPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(effectPosition);
			Vector3 selfPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition);
			Vector3 diff = (selfPos - fromPos);
			transform.position = selfPos;
			// diff / |diff|^A / B has length |diff|^(1 - A) / B, so nearer containers are pushed
			// further. With the defaults A 2.25 and B 2, distance 1 gives 0.5 and distance 2 about
			// 0.21, and the container then eases back onto its square.
			currentSequence = DOTween.Sequence().Append(transform.DOMove(selfPos + diff / Mathf.Pow(diff.magnitude, parameters.diffParameterA) / parameters.diffParameterB, parameters.firstEaseTime).SetEase(parameters.firstEaseType))
					.Append(transform.DOMove(selfPos, parameters.secondEaseTime).SetEase(parameters.secondEaseType))
					.OnComplete(() =>
					{
						currentSequence = null;
					});
		}

		/// <summary>
		/// 抖动合闭
		/// </summary>
		/// <param name="effectPosition">Effect position.</param>
		/// <param name="selfPosition">Self position.</param>
		/// <param name="parameters">Parameters.</param>
		public void AnimateShakeClose(SquarePosition effectPosition, SquarePosition selfPosition, ContainerShakeAwayParameters parameters)
		{
			if (immediateCompleteAnimation != null || currentSequence != null)
				return;
			Vector3 fromPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(effectPosition);
			Vector3 selfPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition);
			Vector3 diff = (selfPos - fromPos);
			transform.position = selfPos;
			// Same offset formula with the sign flipped, pulling the container toward the effect
			// instead of away from it.
			currentSequence = DOTween.Sequence().Append(transform.DOMove(selfPos - diff / Mathf.Pow(diff.magnitude, parameters.diffParameterA) / parameters.diffParameterB, parameters.firstEaseTime).SetEase(parameters.firstEaseType))
					.Append(transform.DOMove(selfPos, parameters.secondEaseTime).SetEase(parameters.secondEaseType))
					.OnComplete(() =>
					{
						currentSequence = null;
					});
		}

		/// <summary>
		/// 烟花抖动闭合
		/// </summary>
		/// <param name="effectPosition">Effect position.</param>
		/// <param name="selfPosition">Self position.</param>
		public void AnimateShakeFireworkClose(SquarePosition effectPosition, SquarePosition selfPosition)
		{
			if (immediateCompleteAnimation != null || currentSequence != null)
				return;
			Vector3 fromPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(effectPosition);
			Vector3 selfPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition);
			Vector3 diff = (selfPos - fromPos);
			transform.position = selfPos;
			// Offsets of length |diff|^-1.5 divided by -15, 18 and -25 alternate toward and away
			// from the effect while shrinking, 0.75 s in all. At distance 1 they are about 0.067,
			// 0.056 and 0.04.
			currentSequence = DOTween.Sequence()
					.Append(transform.DOMove(selfPos + diff / Mathf.Pow(diff.magnitude, 2.5f) / -15f, 0.25f).SetEase(Ease.OutBack))
					.Append(transform.DOMove(selfPos + diff / Mathf.Pow(diff.magnitude, 2.5f) / 18f, 0.2f).SetEase(Ease.OutBack))
					.Append(transform.DOMove(selfPos + diff / Mathf.Pow(diff.magnitude, 2.5f) / -25f, 0.15f).SetEase(Ease.OutBack))
					.Append(transform.DOMove(selfPos, 0.15f).SetEase(Ease.InSine))
					.OnComplete(() =>
					{
						currentSequence = null;
					});
		}

		/// <summary>
		/// 销毁动画
		/// </summary>
		/// <param name="nearEnd">Near end.</param>
		/// <param name="onComplete">On complete.</param>
		public void AnimateDestroy(Action nearEnd, Action onComplete)
		{
			// Only a drop without obstacles is animated; otherwise neither callback is invoked
			// here. Drop types that TargetManager can add take the immediate destroy path.
			if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop())
			{
				if (TargetManager.Instance.CanAdd(containerModel.drop.type))
					dropController.ImmediateDestroy(nearEnd, onComplete);
				else
					dropController.AnimateDestroy(true, nearEnd, onComplete);
			}
		}

		/// <summary>
		/// Same choice as AnimateDestroy, but passes false as the drop controller's first destroy
		/// argument.
		/// </summary>
		public void AnimatePowerUpDestroy(Action nearEnd, Action onComplete)
		{
			if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop())
			{
				if (TargetManager.Instance.CanAdd(containerModel.drop.type))
					dropController.ImmediateDestroy(nearEnd, onComplete);
				else
					dropController.AnimateDestroy(false, nearEnd, onComplete);
			}
		}

		/// <summary>
		/// 彩虹销毁动画
		/// </summary>
		/// <param name="nearEnd">Near end.</param>
		/// <param name="onComplete">On complete.</param>
		public void AnimateRainbowDestroy(Action nearEnd, Action onComplete)
		{
			// There is no TargetManager check here: any drop without obstacles uses the rainbow
			// stop animation.
			if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop())
			{
				dropController.AnimateRainbowDestroyStop(nearEnd, onComplete);
			}
		}

		/// <summary>
		/// 杏仁销毁动画
		/// </summary>
		/// <param name="nearEnd">Near end.</param>
		/// <param name="onStartTween">On start tween.</param>
		/// <param name="onComplete">On complete.</param>
		public void AnimateAlmondDestroy(Action nearEnd, Action<GameObject> onStartTween, Action onComplete)
		{
			if (containerModel != null && !containerModel.HasObstacle() && containerModel.HasDrop())
			{
				// Drop types that TargetManager can add use the almond path, which also hands the
				// tweened object to onStartTween. This path expects dropController to be an
				// AlmondDropController.
				if (TargetManager.Instance.CanAdd(containerModel.drop.type))
					(dropController as AlmondDropController).AnimateAlmondDestroy(nearEnd, onStartTween, onComplete);
				else
					dropController.AnimateDestroy(false, nearEnd, onComplete);
			}
		}

		/// <summary>
		/// 交换粒子动画
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public void AnimateSwapParticles(SquarePosition from, SquarePosition to)
		{
			// Parented under the board's animation root rather than this container, so the
			// particle does not follow the container when it moves.
			var particle = Instantiate(swapParticlePrefab, transform.position, Quaternion.identity, BoardManager.Instance.animationsRoot);
			// A rightward swap leaves the prefab unrotated. Other directions rotate the particle
			// object and pass the opposite angle to its DropSwapParticleComponent, and offsets
			// that are not one step leave it unrotated.
			if ((to - from).Equals(SquarePosition.Right))
			{
				return;
			}
			else if ((to - from).Equals(SquarePosition.Left))
			{
				particle.transform.Rotate(0f, 0f, -180f);
				particle.GetComponent<DropSwapParticleComponent>().Rotate(180);
			}
			else if ((to - from).Equals(SquarePosition.Up))
			{
				particle.transform.Rotate(0f, 0f, 90f);
				particle.GetComponent<DropSwapParticleComponent>().Rotate(-90);
			}
			else if ((to - from).Equals(SquarePosition.Down))
			{
				particle.transform.Rotate(0f, 0f, -90f);
				particle.GetComponent<DropSwapParticleComponent>().Rotate(90);
			}

		}

		/// <summary>
		/// 单方块交换粒子
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		public void AnimateSingleSwapParticle(SquarePosition from, SquarePosition to)
		{
			// Same direction handling as AnimateSwapParticles, using the single-swap prefab.
			var particle = Instantiate(singleSwapParticlePrefab, transform.position, Quaternion.identity, BoardManager.Instance.animationsRoot);

			if ((to - from).Equals(SquarePosition.Right))
			{
				return;
			}
			else if ((to - from).Equals(SquarePosition.Left))
			{
				particle.transform.Rotate(0f, 0f, -180f);
				particle.GetComponent<DropSwapParticleComponent>().Rotate(180);
			}
			else if ((to - from).Equals(SquarePosition.Up))
			{
				particle.transform.Rotate(0f, 0f, 90f);
				particle.GetComponent<DropSwapParticleComponent>().Rotate(-90);
			}
			else if ((to - from).Equals(SquarePosition.Down))
			{
				particle.transform.Rotate(0f, 0f, -90f);
				particle.GetComponent<DropSwapParticleComponent>().Rotate(90);
			}

		}

		/// <summary>
		/// 最基本的交换动画
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="onComplete">On complete.</param>
		public void AnimatePrimarySwap(SquarePosition from, SquarePosition to, Action onComplete)
		{
			PrepareAnimation();
			var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimatePrimarySwap");
			// The swap sorting layer is applied for the whole swap and restored by the finisher.
			var previousLayers = SortingLayerUtils.ChangeAllLayerNames(transform, "Match3.Swap");
			PlayAnimation("SwapPrimary");
			// The completion event runs the finisher by reading the field when it fires, so
			// assigning the finisher on the next statement is in time.
			containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
			{
				immediateCompleteAnimation();
			});
			immediateCompleteAnimation = () =>
			 {
				 immediateCompleteAnimation = null;
				 AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				 // Snaps to the target square so the end state does not depend on where the clip
				 // left the transform.
				 transform.localPosition = BoardManager.Instance.SquarePositionToRealLocalPosition(to);
				 PlayAnimation("Idle");
				 SortingLayerUtils.ApplyPreviousLayers(previousLayers);
				 onComplete();
			 };
			// A rightward swap plays unrotated. Other directions rotate the container and turn
			// contentRoot the opposite way, and these rotations stay until the next
			// PrepareAnimation resets them.
			if ((to - from).Equals(SquarePosition.Right))
			{
				return;
			}
			else if ((to - from).Equals(SquarePosition.Left))
			{
				transform.Rotate(0f, 0f, 180f);
				contentRoot.Rotate(0f, 0f, -180f);
			}
			else if ((to - from).Equals(SquarePosition.Up))
			{
				transform.Rotate(0f, 0f, 90f);
				contentRoot.Rotate(0f, 0f, -90f);
			}
			else if ((to - from).Equals(SquarePosition.Down))
			{
				transform.Rotate(0f, 0f, -90f);
				contentRoot.Rotate(0f, 0f, 90f);
			}
		}

		/// <summary>
		/// 反复交换的动画
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="onComplete">On complete.</param>
		public void AnimateSecondarySwap(SquarePosition from, SquarePosition to, Action onComplete)
		{
			PrepareAnimation();
			var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateSecondarySwap" + from.ToString() + to.ToString());
			// Unlike the primary swap, sorting layers are left unchanged here.
			PlayAnimation("SwapSecondary");
			containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
			{
				immediateCompleteAnimation();
			});
			immediateCompleteAnimation = () =>
			 {
				 immediateCompleteAnimation = null;
				 AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				 transform.localPosition = BoardManager.Instance.SquarePositionToRealLocalPosition(to);
				 PlayAnimation("Idle");
				 onComplete();
			 };
			// Here the unrotated case is a leftward move. A rightward move turns both transforms
			// by 180 degrees, leaving contentRoot at a net 360.
			if ((to - from).Equals(SquarePosition.Right))
			{
				transform.Rotate(0f, 0f, 180f);
				contentRoot.Rotate(0f, 0f, 180f);
			}
			else if ((to - from).Equals(SquarePosition.Left))
			{
				return;
			}
			else if ((to - from).Equals(SquarePosition.Up))
			{
				transform.Rotate(0f, 0f, -90f);
				contentRoot.Rotate(0f, 0f, 90f);
			}
			else if ((to - from).Equals(SquarePosition.Down))
			{
				transform.Rotate(0f, 0f, 90f);
				contentRoot.Rotate(0f, 0f, -90f);
			}

		}

		/// <summary>
		/// 交换不可用时的动画
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="onComplete">On complete.</param>
		public void AnimateSwapUnavailable(SquarePosition from, SquarePosition to, Action onComplete)
		{
			PrepareAnimation();
			var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateSwapUnavailable");
			PlayAnimation("SwapUnavailable");
			containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
			{
				immediateCompleteAnimation();
			});
			// The finisher only returns to Idle and does not move the container, which stays on
			// its own square.
			immediateCompleteAnimation = () =>
			 {
				 immediateCompleteAnimation = null;
				 AnimationTracker.Instance.UnregisterAnimation(trackerKey);
				 PlayAnimation("Idle");
				 onComplete();
			 };
			// Same direction handling as AnimatePrimarySwap.
			if ((to - from).Equals(SquarePosition.Right))
			{
				return;
			}
			else if ((to - from).Equals(SquarePosition.Left))
			{
				transform.Rotate(0f, 0f, 180f);
				contentRoot.Rotate(0f, 0f, -180f);
			}
			else if ((to - from).Equals(SquarePosition.Up))
			{
				transform.Rotate(0f, 0f, 90f);
				contentRoot.Rotate(0f, 0f, -90f);
			}
			else if ((to - from).Equals(SquarePosition.Down))
			{
				transform.Rotate(0f, 0f, -90f);
				contentRoot.Rotate(0f, 0f, 90f);
			}
		}

		/// <summary>
		/// 摇晃烟花动画
		/// </summary>
		/// <param name="pos">Position.</param>
		/// <param name="diffCol">Diff col.</param>
		/// <param name="diffRow">Diff row.</param>
		public void AnimateFireworkShake(SquarePosition pos, int diffCol, int diffRow)
		{
			// Skipped during a fall, because PrepareAnimation would otherwise kill the fall's
			// tween.
			if (isMoving)
				return;
			PrepareAnimation();
			PlayAnimation("FireworkShake");
			// The finisher snaps back to pos and clears both rotations. It invokes no caller
			// callback and registers no tracker entry.
			immediateCompleteAnimation = () =>
			 {
				 immediateCompleteAnimation = null;
				 transform.localPosition = BoardManager.Instance.SquarePositionToRealLocalPosition(pos);
				 transform.localRotation = Quaternion.identity;
				 contentRoot.localRotation = Quaternion.identity;
				 PlayAnimation("Idle");
			 };
			containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
			{
				immediateCompleteAnimation();
			});
			// A positive diffRow plays unrotated, and a negative one turns both transforms by 180
			// degrees. In the same row, a positive diffCol turns the container by -90 and any
			// other value, zero included, turns it by 90.
			if (diffRow == 0)
			{
				if (diffCol > 0)
				{
					transform.Rotate(0f, 0f, -90f);
					contentRoot.Rotate(0f, 0f, 90f);
				}
				else
				{
					transform.Rotate(0f, 0f, 90f);
					contentRoot.Rotate(0f, 0f, -90f);
				}
			}
			else
			{
				if (diffRow > 0)
					return;
				transform.Rotate(0f, 0f, 180f);
				contentRoot.Rotate(0f, 0f, 180f);
			}
		}

		/// <summary>
		/// 方块下落停止的动画
		/// </summary>
		public void AnimateFallStop()
		{
			if (containerModel != null)
			{
				if (!containerModel.HasObstacle() && containerModel.HasDrop())
				{
					// CookieAnimal1 also plays the sound on its FallAudio child. The landing
					// direction comes from the last AnimateTo endpoints.
					if (dropController.model.type == DropType.CookieAnimal1)
					{
						dropController.transform.Find("FallAudio").GetComponent<Match3SoundComponent>().PlayAudio();
					}
					AniamteDropFallStop(preFrom, preTo);
				}
				else
				{
					if (containerModel.HasObstacle())
					{
						// Only the first obstacle in the list picks the reaction, not the prior
						// obstacle. Types other than ice cube, coconut and ice cream play nothing.
						if (containerModel.obstacles[0].type == ObstacleType.IceCube1 ||
						    containerModel.obstacles[0].type == ObstacleType.IceCube2)
						{
							AnimateIceCubeFallStop();
						}
						else if (containerModel.obstacles[0].type == ObstacleType.Coconut1 ||
						         containerModel.obstacles[0].type == ObstacleType.Coconut2 ||
						         containerModel.obstacles[0].type == ObstacleType.Coconut3)
						{
							AnimateCoconutFallStop();
							// The obstacle needs an entry in obstacleControllers, or the
							// dictionary indexer throws.
							obstacleControllers[containerModel.obstacles[0]].AnimateClick();
						}
						else if (containerModel.obstacles[0].type == ObstacleType.IceCream1)
						{
							// Ice cream reuses the coconut container clip and adds its own
							// obstacle reaction.
							AnimateCoconutFallStop();
							obstacleControllers[containerModel.obstacles[0]].AnimateIceCreamFallStop();
						}
					}
				}
			}
		}

		/// <summary>
		/// 创建复合方块动画
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="onComplete">On complete.</param>
		public void AnimateCreatePowerUp(SquarePosition from, SquarePosition to, Action onComplete)
		{
			// containerModel must be set. Obstacles do not block this call, unlike the destroy
			// methods.
			if (containerModel.HasDrop())
			{
				dropController.AnimateCreatePowerUp(from, to, onComplete);
			}
		}

		/// <summary>
		/// 当方块产生时检测有没有复合方块需要出现
		/// </summary>
		/// <param name="pos">Position.</param>
		/// <param name="isFast">If set to <c>true</c> is fast.</param>
		/// <param name="nearEnd">Near end.</param>
		/// <param name="onComplete">On complete.</param>
		public void AnimateSpawnPowerUp(SquarePosition pos, bool isFast, Action nearEnd, Action onComplete)
		{
			if (containerModel.HasDrop())
			{
				dropController.AnimateSpawnPowerUp(pos, isFast, nearEnd, onComplete);
			}
		}

		/// <summary>
		/// 重置动画
		/// </summary>
		public void ResetAnimation()
		{
			// Both animators are reset because landing and obstacle clips run on fallStopAnimator,
			// apart from swaps and spawns.
			PlayFallStopAnimation("Idle");
			PlayAnimation("Idle");
		}

		/// <summary>
		/// 播放下落时的动画
		/// </summary>
		/// <param name="name">Name.</param>
		private void PlayFallStopAnimation(string name)
		{
			// Enabling first lets a disabled animator play. Play on layer -1 at time 0 restarts
			// the state, and Update(0) applies its first frame now instead of next frame.
			fallStopAnimator.enabled = true;
			fallStopAnimator.Play(name, -1, 0f);
			fallStopAnimator.Update(0);
		}

		/// <summary>
		/// 播放动画
		/// </summary>
		/// <param name="name">Name.</param>
		private void PlayAnimation(string name)
		{
			// Same immediate restart as PlayFallStopAnimation, on the main animator.
			animator.enabled = true;
			animator.Play(name, -1, 0f);
			animator.Update(0);
		}

		/// <summary>
		/// 准备动画
		/// </summary>
		void PrepareAnimation()
		{
			// Kill does not complete the tween, so its OnComplete is skipped and the pending
			// finisher below reports completion instead.
			if (currentSequence != null)
			{
				currentSequence.Kill();
				currentSequence = null;
			}
			if (immediateCompleteAnimation != null)
			{
				// The field is cleared before the call, so the finisher is not run a second time
				// if its callbacks call back in here.
				Action pendingAnimation = immediateCompleteAnimation;
				immediateCompleteAnimation = null;
				pendingAnimation();
			}
			// Completion events from the interrupted clip are dropped, and rotations left by
			// directional swaps or shakes are reset before the next animation sets its own.
			containerAnimationComponent.ClearEvents();
			transform.localRotation = Quaternion.identity;
			contentRoot.localRotation = Quaternion.identity;
		}

		/// <summary>
		/// 立刻销毁列表内的动画
		/// </summary>
		public void Clear()
		{
			// Same teardown as PrepareAnimation, except that rotations are kept.
			if (currentSequence != null)
			{
				currentSequence.Kill();
				currentSequence = null;
			}
			if (immediateCompleteAnimation != null)
			{
				Action pendingAnimation = immediateCompleteAnimation;
				immediateCompleteAnimation = null;
				pendingAnimation();
			}
			containerAnimationComponent.ClearEvents();
		}
	}
}
