/*
 * Carries touch and release callbacks for the hammer booster, invoked by animation events. It also
 * exposes camera shake strength, duration and vibrato settings.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class HammerAnimationComponent : AnimationCompleteComponent
    {
        //-----ONLY HAMMER-----

        private Action triggerTouchEvent;
        private Action triggerReleaseEvent;

        public Vector3 CameraShakeStrength;
        public float CameraShakeDuration = 0.25f;
        public int CameraShakeVibrato = 30;

        /// <summary>
        /// Unlike the carpet and container versions, this also drops both hammer callbacks.
        /// </summary>
        public override void ClearEvents()
        {
            base.ClearEvents();

            triggerTouchEvent = null;
            triggerReleaseEvent = null;
        }

        public void RegisterTriggerTouchEvent(Action triggerTouchEvent)
        {
            this.triggerTouchEvent = triggerTouchEvent;
        }

        /// <summary>
        /// There is no null check, so a touch callback must be registered before the animation
        /// reaches this event, including after ClearEvents.
        /// </summary>
        public void OnTriggerTouch()//called by Unity animation
        {
            triggerTouchEvent.Invoke();
        }

        public void RegisterTriggerReleaseEvent(Action triggerReleaseEvent)
        {
            this.triggerReleaseEvent = triggerReleaseEvent;
        }

        public void OnTriggerRelease()//called by Unity animation
        {
            // Like the touch event, this needs a registered release callback or the call throws.
            triggerReleaseEvent.Invoke();
        }
    }
}
