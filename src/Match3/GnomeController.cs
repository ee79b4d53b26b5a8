/*
 * Plays a gnome's animation. SetModel stores the model and passes its type to GnomeView. Animate
 * plays the Horizontal or Vertical state on the view's active sprite and hands the caller's
 * callback to that sprite's GnomeAnimationComponent.
 */
using System;
using DG.Tweening;
using RSG;
using UnityEngine;

namespace Match3
{
    public class GnomeController : MonoBehaviour
    {
        public GnomeView gnomeView;

        private GnomeModel gnomeModel;

        private Sequence currentSequence;

        private Action immediateCompleteAnimation;

        public void SetModel(GnomeModel gnomeModel)
        {
            this.gnomeModel = gnomeModel;
            gnomeView.SetGnomeType(gnomeModel.type);
        }

        public void Animate(Action onStartTween)
        {
            Animator animator = gnomeView.activeSprite.GetComponent<Animator>();
            GnomeAnimationComponent animComponent = gnomeView.activeSprite.GetComponent<GnomeAnimationComponent>();

            if (gnomeView.IsHorizontal())
            {
                animator.Play("Horizontal");
            }
            else
            {
                animator.Play("Vertical");
            }

            // Registering replaces any earlier callback, so only the latest Animate call's
            // onStartTween runs when OnStartTween is invoked.
            animComponent.RegisterStartTweenEvent(onStartTween);
        }

        public void Clear()
        {
        }
    }
}
