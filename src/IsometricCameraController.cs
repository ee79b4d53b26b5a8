using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scripted moves of the cafe map camera (cutscenes, arrival). While a move or zoom tween runs or a
/// target is followed, the player's panning and the bounds of IsometricCamera are off.
/// </summary>
[RequireComponent(typeof(IsometricCamera))]
public class IsometricCameraController : MonoBehaviour
{
    private IsometricCamera _isometricCamera;
    private DG.Tweening.Tween _moveTween;
    private DG.Tweening.Tween _zoomTween;
    private Transform _followTarget;
    private bool _userInteraction;
    private bool _driving;

    private void Awake()
    {
        _isometricCamera = GetComponent<IsometricCamera>();
        Apply();
    }

    /// <summary>
    /// Pans until the world position is in the middle of the screen.
    /// </summary>
    public DG.Tweening.Tween MoveTo(Vector3 position, float duration)
    {
        _moveTween?.Kill();
        _moveTween = transform.DOMove(_isometricCamera.CameraPositionFor(position), duration);
        Apply();
        return _moveTween;
    }

    /// <summary>
    /// Tweens the orthographic size to the zoom level.
    /// </summary>
    public DG.Tweening.Tween ZoomTo(float zoomLevel, float duration)
    {
        var camera = _isometricCamera.Camera;
        _zoomTween?.Kill();
        _zoomTween = DOTween.To(() => camera.orthographicSize, size => camera.orthographicSize = size, zoomLevel, duration).SetTarget(camera);
        Apply();
        return _zoomTween;
    }

    public void SetUserInteraction(bool enabled)
    {
        _userInteraction = enabled;
        Apply();
    }

    /// <summary>
    /// Keeps the target in the middle of the screen until StoptFallowMode.
    /// </summary>
    public void StartFallowMode(Transform target)
    {
        _followTarget = target;
        Apply();
    }

    public void StoptFallowMode()
    {
        _followTarget = null;
        Apply();
    }

    private void LateUpdate()
    {
        if (_followTarget != null)
        {
            transform.position = _isometricCamera.CameraPositionFor(_followTarget.position);
        }

        if (_driving != IsDriving())
        {
            Apply();
        }
    }

    private bool IsDriving()
    {
        return _followTarget != null || (_moveTween != null && _moveTween.IsPlaying()) || (_zoomTween != null && _zoomTween.IsPlaying());
    }

    /// <summary>
    /// Only changes of state are applied, so tools that switch IsometricCamera themselves
    /// (CutsceneEditorRaycastBlocker) keep their say in between.
    /// </summary>
    private void Apply()
    {
        _driving = IsDriving();
        _isometricCamera.enabled = _userInteraction && !_driving;
    }
}
