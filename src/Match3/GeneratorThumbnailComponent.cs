/*
 * Adds a start-fall callback to AnimationCompleteComponent. Registering replaces the previous
 * callback, ClearEvents drops it as well, and OnStartFall calls it only when one is set.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class GeneratorThumbnailComponent : AnimationCompleteComponent
    {
        private Action startFallEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startFallEvent = null;
        }

        public void RegisterStartFallEvent(Action startFallEvent)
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
