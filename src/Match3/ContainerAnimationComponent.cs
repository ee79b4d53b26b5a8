/*
 * Adds one start-fall callback to the base animation completion handling and invokes it when the
 * container animation fires its start-fall event.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class ContainerAnimationComponent : AnimationCompleteComponent
    {
        Action startFallEvent;

        /// <summary>
        /// Only the base events are cleared, so the start-fall callback stays registered.
        /// </summary>
        public override void ClearEvents()
        {
            base.ClearEvents();
        }

        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()//called by Unity animation event
        {
            if (startFallEvent != null)
            {
                startFallEvent.Invoke();
            }
        }
    }
}
