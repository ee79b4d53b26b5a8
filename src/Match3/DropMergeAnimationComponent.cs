/*
 * Holds the merge particle's animator and sets a shared start rotation on the listed particle
 * systems.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class DropMergeAnimationComponent : AnimationCompleteComponent
    {
        public Animator animator;
        public List<ParticleSystem> particleSystemsToRotate = new List<ParticleSystem>();

        public void RotateParticles(int degree)
        {
            foreach (var ps in particleSystemsToRotate)
            {
                var main = ps.main;
                // Converts degrees to radians; for example, 90 becomes about 1.571.
                main.startRotation = degree * Mathf.PI / 180f;
            }
        }
    }
}
