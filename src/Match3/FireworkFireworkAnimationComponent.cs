/*
 * Relays the firework-combo animation's start moment to one registered callback and sets the start
 * rotation of the listed particle systems.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class FireworkFireworkAnimationComponent : AnimationCompleteComponent
    {
        System.Action startFireworkEvent;
        public List<ParticleSystem> particleSystemsToRotate = new List<ParticleSystem>();

        public override void ClearEvents()
        {
            base.ClearEvents();

            startFireworkEvent = null;
        }

        public void RegisterStartFireworksEvent(System.Action startFireworkEvent)
        {
            this.startFireworkEvent = startFireworkEvent;
        }

        public void OnStartFireworks()
        {
            // Throws a NullReferenceException unless a callback was registered after the last
            // enable.
            startFireworkEvent();
        }

        public void RotateParticles(int angle)
        {
            foreach (var item in particleSystemsToRotate)
            {
                var main = item.main;
                // startRotation is in radians, so the angle is converted from degrees: 90 becomes
                // about 1.571.
                main.startRotation = angle * Mathf.PI / 180f;
            }
        }
    }
}
