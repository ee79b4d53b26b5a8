/*
 * Adds one callback to the base animation completion handling and invokes it when the carpet
 * animation fires its update-borders event.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class CarpetAnimationComponent : AnimationCompleteComponent
    {
        //-----ONLY CARPET-----

        Action updateBordersEvent;

        /// <summary>
        /// Only the base events are cleared, so the update-borders callback stays registered.
        /// </summary>
        public override void ClearEvents()
        {
            base.ClearEvents();
        }

        /// <summary>
        /// A later registration replaces the earlier one; only one callback is kept.
        /// </summary>
        public void RegisterUpdateBordersEvent(Action updateBordersEvent)
        {
            this.updateBordersEvent = updateBordersEvent;
        }

        public void OnUpdateBorders()//called by Unity animation event
        {
            if (updateBordersEvent != null)
            {
                updateBordersEvent.Invoke();
            }
        }
    }
}
