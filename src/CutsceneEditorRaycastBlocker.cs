/*
 * Turns the isometric camera off in each frame where the pointer is over a UI object, and on
 * otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using com.calnero.puzzlecafe;

public class CutsceneEditorRaycastBlocker : MonoBehaviour
{
    [SerializeField]
    private IsometricCamera IsometricCamera;

    void Update()
    {
        IsometricCamera.enabled = !EventSystem.current.IsPointerOverGameObject();
    }
}
