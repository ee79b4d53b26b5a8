/*
 * Forwards start-fall and start-move events to one registered callback each, and holds the ease
 * and duration DropController uses for the merge move. Registering replaces the previous callback,
 * and ClearEvents drops both along with the base ones.
 */
using UnityEngine;

namespace Match3
{
    public class DropAnimationComponent : AnimationCompleteComponent
    {
        public DG.Tweening.Ease mergeMoveEaseType;
        public float mergeMoveDuration;

        System.Action startFallEvent;
        System.Action startMoveEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();
            startFallEvent = null;
            startMoveEvent = null;
        }

        public void RegisterStartFallEvent(System.Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        /// <summary>
        /// Does nothing when no callback is registered, for example after ClearEvents.
        /// </summary>
        public void OnStartFall()
        {
            if (startFallEvent != null)
            {
                startFallEvent();
            }
        }

        public void RegisterStartMoveEvent(System.Action startMoveEvent)
        {
            this.startMoveEvent = startMoveEvent;
        }

        public void OnStartMove()
        {
            if (startMoveEvent != null)
            {
                startMoveEvent();
            }
        }
    }
}
