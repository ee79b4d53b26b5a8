/*
 * Animation component holding two optional callbacks, one to hide a drop and one to recheck
 * borders. Each Register call replaces the stored callback, and the matching On method runs it
 * only if one is set. ClearEvents drops both along with the base class's events, so a reused
 * component calls nothing stale.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class JamActionAnimationComponent : AnimationCompleteComponent
    {
        private Action hideDropEvent;
        private Action checkBordersEvent;
        public Transform coverTransform;

        public JamActionAnimationComponent() : base()
        {
        }

        public override void ClearEvents()
        {
            base.ClearEvents();

            hideDropEvent = null;
            checkBordersEvent = null;
        }

        public void RegisterHideDropEvent(Action hideDropEvent)
        {
            this.hideDropEvent = hideDropEvent;
        }

        public void OnHideDrop()
        {
            if (hideDropEvent != null)
            {
                hideDropEvent();
            }
        }

        public void RegisterCheckBordersEvent(Action checkBordersEvent)
        {
            this.checkBordersEvent = checkBordersEvent;
        }

        public void OnCheckBorders()
        {
            if (checkBordersEvent != null)
            {
                checkBordersEvent();
            }
        }
    }
}
