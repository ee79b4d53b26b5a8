using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// The click handler below drives the CharacterControl directly, so the component must be on the
/// same object.
/// </summary>
[RequireComponent(typeof(CharacterControl))]
public class CharacterManualController : MonoBehaviour
{
    [SerializeField]
    [ReadOnly]
    private CharacterControl Character;

    private Camera _camera;

    [SerializeField]
    private string WalkAnimationName = "Walk";

    [SerializeField]
    private float Speed = 1;

    /// <summary>
    /// Camera.main is cached once here; if the main camera changes later, clicks still use the old
    /// one.
    /// </summary>
    private void Awake()
    {
        Character = GetComponent<CharacterControl>();
        _camera = Camera.main;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // ScreenToWorldPoint with mouse z at zero gives a point on the camera's near plane,
            // not a ground hit.
            var worldPosition = _camera.ScreenToWorldPoint(Input.mousePosition);
            Character.MoveToCustomAnimation(worldPosition, WalkAnimationName, Speed);
        }
    }
}
