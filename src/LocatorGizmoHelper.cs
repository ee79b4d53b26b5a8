/*
 * Holds an editor preference key and an inspector gizmo colour; Start is empty.
 */
using UnityEngine;

public class LocatorGizmoHelper : MonoBehaviour
{
    private const string editorPrefLocatorGizmoEnabledStatus = "EditorPrefLocatorGizmoEnabledStatus";

    [SerializeField]
    private UnityEngine.Color gizmoColor = UnityEngine.Color.yellow;


    private void Start()
    {
    }
}
