/*
 * Scene singleton that exposes the HUD, the item root and the main camera. The last two are looked
 * up lazily and cached.
 */
using FluxCore;
using UnityEngine;

public class SceneResourceHolder : SingletonComponent<SceneResourceHolder>
{
    public HudController Hud;
    public Transform ItemRoot
    {
        get
        {
            if (_itemRoot == null)
            {
                // Looked up by name on first use, and again whenever the cached transform is null
                // or destroyed.
                _itemRoot = GameObject.Find("Area_1").transform;
            }

            return _itemRoot;
        }
    }

    private Camera _camera;
    private Transform _itemRoot;

    public Camera GetMainCamera()
    {
        if (_camera == null)
        {
            _camera = Camera.main;
        }

        return _camera;
    }
}
