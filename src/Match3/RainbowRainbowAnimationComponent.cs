/*
 * Relays the rainbow-combo destroy moment to one registered callback and rotates the listed
 * sprites and particle systems to a given angle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class RainbowRainbowAnimationComponent : AnimationCompleteComponent
    {
        System.Action destroyPhaseEvent;
        public List<SpriteRenderer> spritesToRotate = new List<SpriteRenderer>();
        public List<ParticleSystem> particleSystemsToRotate = new List<ParticleSystem>();

        public override void ClearEvents()
        {
            base.ClearEvents();

            destroyPhaseEvent = null;
        }

        public void RegisterDestroyPhaseEvent(System.Action destroyPhaseEvent)
        {
            this.destroyPhaseEvent = destroyPhaseEvent;
        }

        public void OnDestroyPhase()
        {
            // Throws a NullReferenceException if no handler is registered.
            destroyPhaseEvent();
        }

        public void RotateSprites(int angle)
        {
            foreach (var item in spritesToRotate)
            {
                // Resetting first makes the rotation absolute: two calls with 45 leave the sprite
                // at 45 degrees, not 90.
                item.transform.localRotation = Quaternion.identity;
                item.transform.Rotate(0, 0, angle);
            }

            foreach (var item in particleSystemsToRotate)
            {
                var main = item.main;
                // Particle startRotation takes radians, hence the degree conversion.
                main.startRotation = angle * Mathf.PI / 180f;
            }
        }
    }
}
