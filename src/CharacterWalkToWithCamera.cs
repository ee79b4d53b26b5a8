/*
 * Walks a character to a map locator while the main camera follows it. The move callback ends the
 * follow and completes the cutscene command. As in CharacterWalkTo, a character seated at its own
 * current locator stands up first.
 */
using UnityEngine;
using DG.Tweening;
using RSG;
using Zenject;
using com.calnero.puzzlecafe;

public class CharacterWalkToWithCamera : CutsceneCommand
{
    [Inject]
    private LocatorLoader _locatorLoader;
    [Inject]
    private CharacterManager _characterManager;
    [Inject]
    private SceneResourceHolder _sceneResourceHolder;

    private string _characterName;
    private MapLocator _target;

    public override void Start()
    {
        base.Start();

        CharacterControl cc = _characterManager.CreateOrGetCharacter(_characterName);
        IsometricCameraController cameraController = _sceneResourceHolder.GetMainCamera().GetComponent<IsometricCameraController>();
        CharacterAI characterAI = cc.GetComponent<CharacterAI>();
        
        if (characterAI.GetCurrentLocator() != null && characterAI.GetCurrentLocator().HasSitLocator() && characterAI.GetCurrentLocator().GetSitLocator().GetCharacter() == cc)
        {
            characterAI.Stand();
        }
        
        // Follow mode starts only after the character has stood up. The callback stops it before
        // Complete, so the next command starts with the camera released.
        cameraController.StartFallowMode(cc.transform);
        cc.MoveTo(_target.transform, (success, status) =>
        {
            cameraController.StoptFallowMode();
            Complete();
        });
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        int areaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string name = commandData.GetParam("LocatorName");

        _target = _locatorLoader.GetLocator(areaId, name);
    }
}
