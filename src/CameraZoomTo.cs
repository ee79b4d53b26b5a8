/*
 * Zooms the main camera to a zoom level over a duration as a cutscene step, and completes the
 * command when the zoom tween ends. ProcessCommandData reads both values from the command data.
 */
using System;
using DG.Tweening;
using UnityEngine;
using RSG;
using Random = UnityEngine.Random;
using com.calnero.puzzlecafe;
using FluxCore;

public class CameraZoomTo : CutsceneCommand
{
    private float _zoomLevel;
    private float _duration;

    public override void Start()
    {
        base.Start();

        Camera camera = SingletonComponent<SceneResourceHolder>.Instance.GetMainCamera();
        IsometricCameraController cameraController = camera.GetComponent<IsometricCameraController>();

        cameraController.ZoomTo(_zoomLevel, _duration).OnComplete(()=>Complete()); ;
    }

    public override void ProcessCommandData()
    {
        _zoomLevel = commandData.GetFloatParam("ZoomLevel");
        _duration = commandData.GetFloatParam("Duration");

    }
}
