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
            // fieldOfView is vertical, so the horizontal value is divided by aspect. For example,
            // 90 / (16/9) = 50.625. It is recomputed each frame to follow resizes.
            _camera.fieldOfView = horizontalFov / _camera.aspect;
        }
    }
}
