/*
 * Adds an animation-trigger callback to AnimationCompleteComponent; registering a new one replaces
 * the previous callback.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class ShuffleAnimationComponent : AnimationCompleteComponent
    {
        private Action animationTriggerEvent;

        /// <summary>
        /// Only the base events are cleared here, so the trigger callback stays registered.
        /// </summary>
        public override void ClearEvents()
        {
            base.ClearEvents();
        }

        public void RegisterAnimationTriggerEvent(Action animationTriggerEvent)
        {
            this.animationTriggerEvent = animationTriggerEvent;
        }

        /// <summary>
        /// Skips the call when no callback is registered.
        /// </summary>
        public void OnAnimationTrigger()
        {
            if (animationTriggerEvent != null)
            {
                animationTriggerEvent();
            }
        }
    }
}
