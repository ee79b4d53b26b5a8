using UnityEngine;

/// <summary>
/// Overlay of the cutscene editor and test scenes, placed in the scene and bound by their
/// installers. Holds no behaviour; it is only found and injected.
/// </summary>
public class PromtOverlay : MonoBehaviour
{
}
