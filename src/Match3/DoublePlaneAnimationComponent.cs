/*
 * Holds an Inspector-tuned speed and DOTween ease for a double plane animation; it has no
 * behaviour of its own.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class DoublePlaneAnimationComponent : MonoBehaviour
    {
        public float animationSpeed = 10f;
        public Ease easeType = Ease.Linear;
    }
}
