/*
 * Sets the start rotation of the listed particle systems to a given angle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class DropSwapParticleComponent : MonoBehaviour
    {
        public List<ParticleSystem> particleSystemsToRotate = new List<ParticleSystem>();

        /// <summary>
        /// Takes degrees and converts them to radians for startRotation. Writing through the
        /// main-module struct applies the value to the system itself.
        /// </summary>
        public void Rotate(int degree)
        {
            foreach (var pSys in particleSystemsToRotate)
            {
                ParticleSystem localPSys = pSys;
                var main = localPSys.main;
                main.startRotation = degree * Mathf.Deg2Rad;
            }
        }
    }
}
