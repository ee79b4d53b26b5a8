using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The cafe map camera: an orthographic camera looking down at the isometric angle, panned by
/// dragging and zoomed by pinching. The view stays within the hard bounds and zoom limits; when
/// the finger lifts it eases back within the soft ones. Bounds are given in the map's H/V plane
/// (H grows to the right of the screen, V upwards), as CameraSettingsPopup measures them.
/// </summary>
[RequireComponent(typeof(Camera))]
public class IsometricCamera : MonoBehaviour
{
    private static readonly Quaternion ViewRotation = Quaternion.Euler(30f, -45f, 0f);

    /// <summary>
    /// Share of the way back within the soft bounds covered per second.
    /// </summary>
    private const float ReturnSpeed = 8f;

    /// <summary>
    /// Smallest and largest orthographic size.
    /// </summary>
    public Vector2 ZoomLimit = new Vector2(3f, 12f);
    public Vector2 ZoomSoftLimit = new Vector2(4f, 10f);

    [SerializeField] private Vector3 worldLowerBound = Vector3.one * -100f;
    [SerializeField] private Vector3 worldUpperBound = Vector3.one * 100f;
    [SerializeField] private Vector3 worldSoftLowerBound = Vector3.one * -100f;
    [SerializeField] private Vector3 worldSoftUpperBound = Vector3.one * 100f;

    private Camera _camera;
    private bool _dragging;
    private float _pinchDistance;

    public Camera Camera => _camera != null ? _camera : _camera = GetComponent<Camera>();

    public Vector3 WorldLowerBound { get => worldLowerBound; set => worldLowerBound = value; }
    public Vector3 WorldUpperBound { get => worldUpperBound; set => worldUpperBound = value; }
    public Vector3 WorldSoftLowerBound { get => worldSoftLowerBound; set => worldSoftLowerBound = value; }
    public Vector3 WorldSoftUpperBound { get => worldSoftUpperBound; set => worldSoftUpperBound = value; }

    /// <summary>
    /// The ground point (y = 0) seen at the same place on screen as the world point.
    /// </summary>
    public static Vector3 WorldToIsometricPoint(Vector3 worldPoint)
    {
        var direction = ViewRotation * Vector3.forward;
        return worldPoint - direction * (worldPoint.y / direction.y);
    }

    /// <summary>
    /// The camera position that puts the world point in the middle of the screen.
    /// </summary>
    public Vector3 CameraPositionFor(Vector3 worldPoint)
    {
        return transform.position + WorldToIsometricPoint(worldPoint) - WorldToIsometricPoint(transform.position);
    }

    private void Awake()
    {
        transform.rotation = ViewRotation;
        Camera.orthographic = true;
    }

    private void OnDisable()
    {
        _dragging = false;
        _pinchDistance = 0f;
    }

    private void Update()
    {
        int touchCount = InputHelper.TouchCount;
        if (touchCount >= 2)
        {
            Pinch(InputHelper.GetTouch(0), InputHelper.GetTouch(1));
        }
        else if (touchCount == 1)
        {
            Drag(InputHelper.GetTouch(0));
        }
        else
        {
            _dragging = false;
            _pinchDistance = 0f;
        }

        KeepInBounds(touchCount == 0);
    }

    private void Drag(Touch touch)
    {
        _pinchDistance = 0f;
        if (touch.phase == TouchPhase.Began)
        {
            // A drag that starts on the UI belongs to the UI.
            _dragging = EventSystem.current == null || !EventSystem.current.IsPointerOverGameObject(touch.fingerId);
            return;
        }

        if (_dragging && touch.deltaPosition != Vector2.zero)
        {
            Vector3 previous = touch.position - touch.deltaPosition;
            transform.position += Camera.ScreenToWorldPoint(previous) - Camera.ScreenToWorldPoint(touch.position);
        }
    }

    private void Pinch(Touch first, Touch second)
    {
        _dragging = false;
        float distance = Vector2.Distance(first.position, second.position);
        if (_pinchDistance > 0f && distance > 0f)
        {
            // Fingers moving apart make the size smaller, zooming in.
            Camera.orthographicSize *= _pinchDistance / distance;
        }

        _pinchDistance = distance;
    }

    private void KeepInBounds(bool easeToSoftBounds)
    {
        float step = Mathf.Min(1f, ReturnSpeed * Time.unscaledDeltaTime);
        if (easeToSoftBounds)
        {
            float size = Camera.orthographicSize;
            Camera.orthographicSize = Mathf.Lerp(size, Mathf.Clamp(size, ZoomSoftLimit.x, ZoomSoftLimit.y), step);
            Move(BoundsShift(worldSoftLowerBound, worldSoftUpperBound) * step);
        }

        Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize, ZoomLimit.x, ZoomLimit.y);
        Move(BoundsShift(worldLowerBound, worldUpperBound));
    }

    /// <summary>
    /// How far (in H/V) the view must move so its corners lie within the bounds; a view larger than
    /// the bounds is centred on them.
    /// </summary>
    private Vector3 BoundsShift(Vector3 lower, Vector3 upper)
    {
        var viewLower = BoundsPoint(Vector3.zero);
        var viewUpper = BoundsPoint(new Vector3(Camera.pixelWidth, Camera.pixelHeight));
        var shift = Vector3.zero;
        foreach (int axis in new[] { 0, 2 })
        {
            if (viewUpper[axis] - viewLower[axis] > upper[axis] - lower[axis])
            {
                shift[axis] = (lower[axis] + upper[axis] - viewLower[axis] - viewUpper[axis]) / 2f;
            }
            else if (viewLower[axis] < lower[axis])
            {
                shift[axis] = lower[axis] - viewLower[axis];
            }
            else if (viewUpper[axis] > upper[axis])
            {
                shift[axis] = upper[axis] - viewUpper[axis];
            }
        }

        return shift;
    }

    private Vector3 BoundsPoint(Vector3 screenPoint)
    {
        var point = WorldToIsometricPoint(Camera.ScreenToWorldPoint(screenPoint));
        return new Vector3(point.x + point.z, 0f, point.z - point.x) / 2f;
    }

    /// <summary>
    /// Moves the view by an H/V shift; H = (x + z) / 2 and V = (z − x) / 2 give x = H − V, z = H +
    /// V.
    /// </summary>
    private void Move(Vector3 shift)
    {
        transform.position += new Vector3(shift.x - shift.z, 0f, shift.x + shift.z);
    }
}
