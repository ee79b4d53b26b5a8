/*
 * Adds two single-slot callbacks to the animation-complete component. Registering a callback
 * replaces any earlier one, and OnStartFall and OnStartHideBase run the current callback only if
 * one is set. ClearEvents empties both together with the base events. The smoothie controller
 * registers these callbacks when it plays its Decrease and Destroy states.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class SmoothieAnimationComponent:AnimationCompleteComponent
    {
        private Action startFallEvent;
        private Action startHideBaseEvent;


        public override void ClearEvents()
        {
            base.ClearEvents();
            startFallEvent = null; 
            startHideBaseEvent = null;
        }

        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            startFallEvent?.Invoke();
        }

        public void RegisterStartHideBaseEvent(Action startHideBaseEvent)
        {
            this.startHideBaseEvent = startHideBaseEvent;
        }

        public void OnStartHideBase()
        {
            startHideBaseEvent?.Invoke();
        }
    }
}
