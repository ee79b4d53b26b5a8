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
            // ScreenToWorldPoint with mouse z set to the character's depth gives a point at that
            // depth, not a ground hit.
            var screenPosition = Input.mousePosition;
            screenPosition.z = _camera.WorldToScreenPoint(transform.position).z;
            var worldPosition = _camera.ScreenToWorldPoint(screenPosition);
            Character.MoveToCustomAnimation(worldPosition, WalkAnimationName, Speed);
        }
    }
}
