/*
 * Inspector settings for a power-up trail: renderer, speed, timings and two y-axis easings; it
 * holds no behaviour itself.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class CreatePowerUpTrailComponent : MonoBehaviour
    {
        public TrailRenderer trailRenderer;
        public float speed = 20.0f;
        public float durationBetween = 0.25f;
        public float waitDuration = 1;
        public Ease yEase1 = Ease.InSine;
        public Ease yEase2 = Ease.OutSine;
    }
}
