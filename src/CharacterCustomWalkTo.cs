/*
 * Walks a character to a map locator using a named animation state and a speed, and completes the
 * cutscene command when the move callback fires.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;
using Zenject;

public class CharacterCustomWalkTo : CutsceneCommand
{
    [Inject]
    private LocatorLoader _locatorLoader;
    [Inject]
    private CharacterManager _characterManager;

    private string _characterName;
    private string _stateName;
    private float _speed;
    private MapLocator _locator;

    public override void Start()
    {
        base.Start();

        CharacterControl cc = _characterManager.CreateOrGetCharacter(_characterName);
        // The command completes whatever the success and status values are, so a failed or
        // interrupted move still lets the cutscene go on.
        cc.MoveToCustomAnimation(_locator.transform, _stateName, _speed, (success, status) =>
        {
            Complete();
        });
    }

    public override void Complete()
    {
        base.Complete();
        
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _stateName = commandData.GetParam("StateName");
        _speed = commandData.GetFloatParam("Speed");
        // The area id is parsed with int.Parse, unlike the speed, so text that is not an integer
        // throws here.
        int areaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string name = commandData.GetParam("LocatorName");

        _locator = _locatorLoader.GetLocator(areaId, name);
    }
}
