/*
 * Inspector settings for a rainbow trail: renderer, velocity, a random delay range and a destroy
 * delay; it holds no behaviour itself.
 */
using UnityEngine;

namespace Match3
{
    public class RainbowTrailAnimationComponent : MonoBehaviour
    {
        public TrailRenderer trailRenderer;
        public float trailVelocity = 10f;
        public float randomDelayMin = 0.1f;
        public float randomDelayMax = 1;
        public float destroyDelay = 0.5f;
    }
}
