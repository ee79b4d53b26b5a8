/*
 * Almond destruction. AlmondAnimationComponent forwards a start-tween event and the base complete
 * event to registered callbacks, and exposes tweenPositionObj. AlmondDropController plays
 * AlmondDestroy, sends nearEnd after 0.05 s and passes tweenPositionObj to onStartTween. On
 * completion it unregisters the animation, despawns the drop through TrashMan and calls
 * onComplete.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class AlmondAnimationComponent : AnimationCompleteComponent
    {
        public GameObject tweenPositionObj;
        System.Action startTweenEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startTweenEvent = null;
        }

        /// <summary>
        /// Registering replaces any previous callback instead of adding to it.
        /// </summary>
        public void RegisterStartTweenEvent(System.Action startTweenEvent)
        {
            this.startTweenEvent = startTweenEvent;
        }

        public void OnStartTween()
        {
            startTweenEvent();
        }

        public GameObject GetTweenPositionObj()
        {
            return tweenPositionObj;
        }
    }

    public class AlmondDropController : DropController
    {
        public void AnimateAlmondDestroy(System.Action nearEnd, System.Action<GameObject> onStartTween, System.Action onComplete)
        {
            PrepareAnimation();
            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AlmondDestroy");

            //
            // Animation timing. Precise the end of the current animation.
            //
            DG.Tweening.TweenCallback action = delegate
            {
                nearEnd();
            };
            DG.Tweening.DOTween.Sequence()
                .AppendInterval(0.05f)
                .OnComplete(action);

            var aac = GetComponent<AlmondAnimationComponent>();
            var tweenPosObj = GetComponent<AlmondAnimationComponent>().GetTweenPositionObj();

            animator.Play("AlmondDestroy");

            // The finisher calls onStartTween only if the start-tween event has not already done
            // so, so an interrupted almond still hands its tween object to the caller.
            var startTweenCalled = false;
            immediateCompleteAnimation = delegate
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                // The drop goes back to TrashMan before the caller's callbacks run.
                TrashMan.despawn(gameObject);
                if (!startTweenCalled)
                {
                    onStartTween(tweenPosObj);
                }
                onComplete();
            };

            aac.RegisterAnimationCompleteEvent(delegate
            {
                immediateCompleteAnimation();
            });

            aac.RegisterStartTweenEvent(delegate
            {
                startTweenCalled = true;
                onStartTween(tweenPosObj);
            });
        }
    }
}
