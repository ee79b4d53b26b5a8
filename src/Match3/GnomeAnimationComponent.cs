/*
 * Adds a start-tween callback to AnimationCompleteComponent, which ClearEvents removes along with
 * the base events.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class GnomeAnimationComponent : AnimationCompleteComponent
    {
        private Action startTweenEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startTweenEvent = null;
        }

        public void RegisterStartTweenEvent(Action startTweenEvent)
        {
            this.startTweenEvent = startTweenEvent;
        }

        /// <summary>
        /// Calls the callback without a null check, so RegisterStartTweenEvent must have run before
        /// this is invoked.
        /// </summary>
        public void OnStartTween()
        {
            startTweenEvent();
        }
    }
}
