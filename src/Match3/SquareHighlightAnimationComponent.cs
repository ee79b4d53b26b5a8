/*
 * Mirrors AnimationCompleteComponent's single completion callback for a square highlight, and on
 * each enable also picks its sprite from the debug manager's selected board sprites.
 */
using System;
using UnityEngine;

namespace Match3
{
    public class SquareHighlightAnimationComponent : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;

        System.Action animationCompleteEvent;

        void OnEnable()
        {
            ClearEvents();
            // Needs DebugManager.Instance set and at least seven sprites in the returned array,
            // since index 6 is read.
            spriteRenderer.sprite = DebugManager.Instance.GetSelectedBoardSprites()[6];
        }

        public virtual void ClearEvents()
        {
            animationCompleteEvent = null;
        }

        public void RegisterAnimationCompleteEvent(System.Action animationCompleteEvent)
        {
            this.animationCompleteEvent = animationCompleteEvent;
        }

        public void OnAnimationComplete()
        {
            if (animationCompleteEvent != null)
            {
                animationCompleteEvent();
            }

            StopAllCoroutines();
        }
    }
}
