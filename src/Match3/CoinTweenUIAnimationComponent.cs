/*
 * Adds a start-move callback to the animation-complete callback holder; animation code fires it
 * through OnStartMove, and ClearEvents resets both callbacks.
 */
using UnityEngine; 
using DG.Tweening;
using System;

namespace Match3
{
    public class CoinTweenUIAnimationComponent : AnimationCompleteComponent
    {
        public float firstPhaseTime = 0.25f;
        public float secondPhaseTime = 0.75f;

        private Action startMoveEvent;

        public override void ClearEvents()
        {
 	         base.ClearEvents();
             this.startMoveEvent = null;
        }

        public void RegisterStartMoveEvent(Action startMoveEvent)
        {
            // Replaces any earlier callback rather than adding to it.
            this.startMoveEvent = startMoveEvent;
        }

        public void OnStartMove()
        {
            // Needs a callback registered since the last ClearEvents, because ClearEvents sets the
            // field to null.
            this.startMoveEvent();
        }
    }
}
