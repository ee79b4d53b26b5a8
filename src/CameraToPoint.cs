/*
 * Moves the main camera to a named map locator as a cutscene step. ProcessCommandData looks up the
 * locator and reads the duration from the command data. Start then tweens the camera there and
 * completes the command when the tween finishes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using RSG;
using Random = UnityEngine.Random;
using Zenject;
using com.calnero.puzzlecafe;
using FluxCore;

public class CameraToPoint : CutsceneCommand
{
    [Inject]
    private LocatorLoader _locatorLoader;
    [Inject]
    private SceneResourceHolder _sceneResourceHolder;

    private MapLocator _locator;
    private float _duration;

    public override void Start()
    {
        base.Start();

        Camera camera = _sceneResourceHolder.GetMainCamera();
        IsometricCameraController cameraController = camera.GetComponent<IsometricCameraController>();

        cameraController.MoveTo(_locator.transform.position, _duration).OnComplete(()=>Complete());
    }

    public override void ProcessCommandData()
    {
        // These values are read before Start runs, because Start uses both the locator and the
        // duration.
        _duration = commandData.GetFloatParam("Duration");
        int areaId = commandData.GetIntParam("LocatorAreaId");
        string name = commandData.GetParam("LocatorName");

        _locator = _locatorLoader.GetLocator(areaId, name);
    }
}
