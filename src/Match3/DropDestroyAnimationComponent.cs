/*
 * Adds a start-fall callback to the base completion events. Registering replaces the previous
 * callback, ClearEvents drops it, and OnStartFall does nothing when none is set.
 */
using UnityEngine;

namespace Match3
{
    public class DropDestroyAnimationComponent : AnimationCompleteComponent
    {
        System.Action startFallEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startFallEvent = null;
        }

        public void RegisterStartFallEvent(System.Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            if (startFallEvent != null)
            {
                startFallEvent();
            }
        }
    }
}
