/*
 * Relays four moments of the bomb-firework animation to callbacks registered by another object: a
 * primary and a secondary one for each of the horizontal and vertical directions. Each Register
 * method stores one delegate, replacing the old one. ClearEvents, run from the base OnEnable,
 * empties all four along with the completion callback.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class BombFireworkAnimationComponent : AnimationCompleteComponent
    {
        System.Action horizontalFireworkPrimaryEvent;
        System.Action horizontalFireworkSecondaryEvent;
        System.Action verticalFireworkPrimaryEvent;
        System.Action verticalFireworkSecondaryEvent;

        public override void ClearEvents()
        {
            // Also clears the completion callback kept by the base class.
            base.ClearEvents();

            horizontalFireworkPrimaryEvent = null;
            horizontalFireworkSecondaryEvent = null;
            verticalFireworkPrimaryEvent = null;
            verticalFireworkSecondaryEvent = null;
        }

        public void RegisterHorizontalFireworkPrimaryEvent(System.Action horizontalFireworkPrimaryEvent)
        {
            this.horizontalFireworkPrimaryEvent = horizontalFireworkPrimaryEvent;
        }

        public void OnHorizontalFireworkPrimary()
        {
            // Invoked without a null check: this and the other three On methods throw a
            // NullReferenceException unless their callback was registered after the last enable.
            horizontalFireworkPrimaryEvent();
        }

        public void RegisterHorizontalFireworkSecondaryEvent(System.Action horizontalFireworkSecondaryEvent)
        {
            this.horizontalFireworkSecondaryEvent = horizontalFireworkSecondaryEvent;
        }

        public void OnHorizontalFireworkSecondary()
        {
            horizontalFireworkSecondaryEvent();
        }

        public void RegisterVerticalFireworkPrimaryEvent(System.Action verticalFireworkPrimaryEvent)
        {
            this.verticalFireworkPrimaryEvent = verticalFireworkPrimaryEvent;
        }

        public void OnVerticalFireworkPrimary()
        {
            verticalFireworkPrimaryEvent();
        }

        public void RegisterVerticalFireworkSecondaryEvent(System.Action verticalFireworkSecondaryEvent)
        {
            this.verticalFireworkSecondaryEvent = verticalFireworkSecondaryEvent;
        }

        public void OnVerticalFireworkSecondary()
        {
            verticalFireworkSecondaryEvent();
        }
    }
}
