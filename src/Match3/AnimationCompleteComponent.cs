/*
 * Base for animation hooks: a caller registers one completion callback, and OnAnimationComplete
 * runs it if set and then stops every coroutine on this component.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class AnimationCompleteComponent : MonoBehaviour
    {
        System.Action animationCompleteEvent;

        void OnEnable()
        {
            // Re-enabling drops earlier callbacks, so register after enabling.
            ClearEvents();
        }

        public virtual void ClearEvents()
        {
            animationCompleteEvent = null;
        }

        public void RegisterAnimationCompleteEvent(System.Action animationCompleteEvent)
        {
            this.animationCompleteEvent = animationCompleteEvent;
        }

        public void OnAnimationComplete()
        {
            if (animationCompleteEvent != null)
            {
                animationCompleteEvent();
            }

            StopAllCoroutines();
        }
    }
}
