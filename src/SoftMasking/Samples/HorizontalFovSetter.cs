using UnityEngine;

namespace SoftMasking.Samples
{
    [RequireComponent(typeof(Camera))]
    public class HorizontalFovSetter : MonoBehaviour
    {
        public float horizontalFov;

        private Camera _camera;

        public void Awake()
        {
            _camera = GetComponent<Camera>();
        }

        public void Update()
        {
            // fieldOfView is vertical, so the horizontal value is converted through the tangent of
            // the half-angle divided by aspect. For example, 90 at 16/9 gives about 58.72.
            // It is recomputed each frame to follow resizes.
            _camera.fieldOfView = 2f * Mathf.Atan(Mathf.Tan(horizontalFov * 0.5f * Mathf.Deg2Rad) / _camera.aspect) * Mathf.Rad2Deg;
        }
    }
}
