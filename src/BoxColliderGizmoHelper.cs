/*
 * Declares only a constant preference key name and has no behaviour.
 */
using UnityEngine;

public class BoxColliderGizmoHelper : MonoBehaviour {
    const string editorPrefBoxColliderGizmoEnabledStatus = "EditorPrefBoxColliderGizmoEnabledStatus";
}
