/*
 * Pans and pinch-zooms an orthographic camera from touch input, keeping last frame's touch
 * positions to work out each frame's deltas.
 */
using UnityEngine;

namespace com.calnero.puzzlecafe
{
    public class TouchCamera : MonoBehaviour
    {
        private Vector2 oldTouchVector;
        private float oldTouchDistance;
        /// <summary>
        /// A null second entry means one-finger pan mode, and both entries set means pinch mode.
        /// </summary>
        private Vector2?[] oldTouchPositions = {
            null,
            null
        };

        void Update()
        {
            if (Input.touchCount == 0)
            {
                oldTouchPositions[0] = null;
                oldTouchPositions[1] = null;
            }
            else if (Input.touchCount == 1)
            {
                // Re-anchors on a touch's first frame or when coming down from two fingers, so the
                // camera doesn't jump by the gap between the old and new touches.
                if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
                {
                    oldTouchPositions[0] = Input.GetTouch(0).position;
                    oldTouchPositions[1] = null;
                }
                else
                {
                    Vector2 newTouchPosition = Input.GetTouch(0).position;

                    // Converts the pixel delta to world units using twice the orthographic size
                    // over the pixel height: with size 5 and 1000 pixels of height, a 100-pixel
                    // drag moves the camera 1 unit.
                    transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight*2));
                    oldTouchPositions[0] = newTouchPosition;
                }
            }
            else
            {
                if (oldTouchPositions[1] == null)
                {
                    oldTouchPositions[0] = Input.GetTouch(0).position;
                    oldTouchPositions[1] = Input.GetTouch(1).position;
                    oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
                    oldTouchDistance = oldTouchVector.magnitude;
                }
                else
                {
                    Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight);

                    Vector2[] newTouchPositions = {
                        Input.GetTouch(0).position,
                        Input.GetTouch(1).position
                    };
                    Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
                    float newTouchDistance = newTouchVector.magnitude;

                    // Shifts by the old finger midpoint's offset from the screen centre in world
                    // units, rescales the size by the ratio of finger distances, then shifts back
                    // by the new midpoint at the new size. This keeps the point under the fingers
                    // in place; fingers spreading from 100 to 200 pixels apart halve the size.
                    transform.position += transform.TransformDirection(((Vector2)(oldTouchPositions[0]+ oldTouchPositions[1]) - screen) * GetComponent<Camera>().orthographicSize / screen.y);
                    GetComponent<Camera>().orthographicSize *= oldTouchDistance / newTouchDistance;
                    transform.position -= transform.TransformDirection(((newTouchPositions[0]+ newTouchPositions[1]) - screen)
                        * GetComponent<Camera>().orthographicSize / screen.y);
                    oldTouchPositions[0] = newTouchPositions[0];
                    oldTouchPositions[1] = newTouchPositions[1];
                    oldTouchVector = newTouchVector;
                    oldTouchDistance = newTouchDistance;
                }
            }

        }
    }
}
