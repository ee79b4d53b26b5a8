using UnityEngine;

/// <summary>
/// Touches of the screen, with the mouse counted as one touch where there are none (editor and
/// desktop).
/// </summary>
public static class InputHelper
{
    private static int _mouseFrame = -1;
    private static Vector2 _mousePosition;
    private static Vector2 _mouseDelta;

    public static int TouchCount
    {
        get
        {
            if (Input.touchCount > 0)
            {
                return Input.touchCount;
            }

            return Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ? 1 : 0;
        }
    }

    public static Touch GetTouch(int index = 0)
    {
        if (Input.touchCount > 0)
        {
            return Input.GetTouch(index);
        }

        // The delta is taken once per frame, so every caller in a frame sees the same touch.
        if (_mouseFrame != Time.frameCount)
        {
            Vector2 position = Input.mousePosition;
            _mouseDelta = Input.GetMouseButtonDown(0) ? Vector2.zero : position - _mousePosition;
            _mousePosition = position;
            _mouseFrame = Time.frameCount;
        }

        TouchPhase phase;
        if (Input.GetMouseButtonDown(0))
        {
            phase = TouchPhase.Began;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            phase = TouchPhase.Ended;
        }
        else
        {
            phase = _mouseDelta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
        }

        return new Touch
        {
            fingerId = -1,
            position = _mousePosition,
            rawPosition = _mousePosition,
            deltaPosition = _mouseDelta,
            deltaTime = Time.unscaledDeltaTime,
            tapCount = 1,
            phase = phase
        };
    }
}
