/*
 * Lets the user tune the bounds and zoom limits of the scene's IsometricCamera while watching
 * their effect. Start finds the camera, caches the four screen corners in pixels, and wires
 * buttons and sliders to write straight into the camera's fields. Every frame, Update shows each
 * corner's position on the ground plane and the current orthographic size.
 */
using com.calnero.puzzlecafe;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class CameraSettingsPopup : BasePopup
{
    private IsometricCamera _isometricCamera;
    [SerializeField]
    private Text TopLeft;
    [SerializeField]
    private Text TopRight;
    [SerializeField]
    private Text BottomLeft;
    [SerializeField]
    private Text BottomRight;
    [SerializeField]
    private Text CurrentZoom;
    [SerializeField]
    private Button SoftMin;
    [SerializeField]
    private Button SoftMax;
    [SerializeField]
    private Button HardMin;
    [SerializeField]
    private Button HardMax;
    [SerializeField]
    private Button ResetMin;
    [SerializeField]
    private Button ResetMax;
    [SerializeField]
    private Button CloseButton;
    [SerializeField]
    private LabeledSlider SZoomMin;
    [SerializeField]
    private LabeledSlider SZoomMax;
    [SerializeField]
    private LabeledSlider HZoomMin;
    [SerializeField]
    private LabeledSlider HZoomMax;

    /// <summary>
    /// Screen-pixel corners taken once in Start, so they match the screen size at that moment.
    /// </summary>
    private Vector3 _topLeftPoint;
    private Vector3 _topRightPoint;
    private Vector3 _bottomLeftPoint;
    private Vector3 _bottomRightPoint;
	
    void Start()
    {
        _isometricCamera = SceneResourceHolder.Instance.GetMainCamera().GetComponent<IsometricCamera>();
        _topLeftPoint = new Vector3(0, Screen.height);
        _topRightPoint = new Vector3(Screen.width, Screen.height);
        _bottomLeftPoint = new Vector3(0, 0);
        _bottomRightPoint = new Vector3(Screen.width, 0);

        SoftMin.onClick.AddListener(SetSoftMin);
        SoftMax.onClick.AddListener(SetSoftMax);
        HardMin.onClick.AddListener(SetHardMin);
        HardMax.onClick.AddListener(SetHardMax);
        ResetMin.onClick.AddListener(SetResetMin);
        ResetMax.onClick.AddListener(SetResetMax);
        // The sliders are loaded with the current limits before their listeners are added, so this
        // first assignment does not write back to the camera.
        SZoomMin.Slider.value = _isometricCamera.ZoomSoftLimit.x;
        SZoomMax.Slider.value = _isometricCamera.ZoomSoftLimit.y;
        HZoomMin.Slider.value = _isometricCamera.ZoomLimit.x;
        HZoomMax.Slider.value = _isometricCamera.ZoomLimit.y;
        SZoomMin.AddListener(v => _isometricCamera.ZoomSoftLimit.x = v);
        SZoomMax.AddListener(v => _isometricCamera.ZoomSoftLimit.y = v);
        HZoomMin.AddListener(v => _isometricCamera.ZoomLimit.x = v);
        HZoomMax.AddListener(v => _isometricCamera.ZoomLimit.y = v);
        CloseButton.onClick.AddListener((() => PopupManager.Hide<CameraSettingsPopup>()));
    }

    void Update()
    {
        TopLeft.text = CameraPointText(CameraPoint(_topLeftPoint));
        TopRight.text = CameraPointText(CameraPoint(_topRightPoint));
        BottomLeft.text = CameraPointText(CameraPoint(_bottomLeftPoint));
        BottomRight.text = CameraPointText(CameraPoint(_bottomRightPoint));

        CurrentZoom.text = "Zoom:" + _isometricCamera.Camera.orthographicSize;
    }

    /// <summary>
    /// The Set buttons take the bounds from what is on screen now: lower bounds from the
    /// bottom-left corner and upper bounds from the top-right corner.
    /// </summary>
    void SetSoftMin()
    {
        _isometricCamera.WorldSoftLowerBound = CameraPoint(_bottomLeftPoint);
    }

    void SetSoftMax()
    {
        _isometricCamera.WorldSoftUpperBound = CameraPoint(_topRightPoint);
    }

    void SetHardMin()
    {
        _isometricCamera.WorldLowerBound = CameraPoint(_bottomLeftPoint);
    }

    void SetHardMax()
    {
        _isometricCamera.WorldUpperBound = CameraPoint(_topRightPoint);
    }

    /// <summary>
    /// Puts the hard and soft upper bounds at 100 on every axis; SetResetMin does the same at -100.
    /// </summary>
    private void SetResetMax()
    {
        _isometricCamera.WorldUpperBound = Vector3.one * 100;
        _isometricCamera.WorldSoftUpperBound = Vector3.one * 100;
    }

    private void SetResetMin()
    {
        _isometricCamera.WorldLowerBound = Vector3.one * -100;
        _isometricCamera.WorldSoftLowerBound = Vector3.one * -100;
    }

    /// <summary>
    /// Converts a screen point to world space, then to isometric space, then rotates it onto the H
    /// and V axes with Y dropped. For example, an isometric point with x 2 and z 4 gives (3, 0, 1).
    /// </summary>
    private Vector3 CameraPoint(Vector3 point)
    {
        var cPoint = IsometricCamera.WorldToIsometricPoint(_isometricCamera.Camera.ScreenToWorldPoint(point));
        return new Vector3(cPoint.x + cPoint.z, 0, cPoint.z - cPoint.x)/2;
    }

    /// <summary>
    /// Only x and z are shown, as H and V on two lines, for example H: 3 and V: 1.
    /// </summary>
    private string CameraPointText(Vector3 point)
    {
        return string.Format("H: {0}\nV: {1}", point.x, point.z);
    }
}
