/*
 * Animation component holding two optional callbacks, one to change a sprite and one to start a
 * fall. Each Register call replaces the stored callback, and the matching On method runs it only
 * if one is set. ClearEvents drops both along with the base class's events, so a reused component
 * calls nothing stale.
 */
using System;

namespace Match3
{
    public class ObstacleAnimationComponent : AnimationCompleteComponent
    {
        private Action changeSpriteEvent;
        private Action startFallEvent;

        public ObstacleAnimationComponent() : base()
        {
        }

        public override void ClearEvents()
        {
            base.ClearEvents();

            changeSpriteEvent = null;
            startFallEvent = null;
        }

        public void RegisterChangeSpriteEvent(Action changeSpriteEvent)
        {
            this.changeSpriteEvent = changeSpriteEvent;
        }

        public void OnChangeSprite()
        {
            if (changeSpriteEvent != null)
            {
                changeSpriteEvent();
            }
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
