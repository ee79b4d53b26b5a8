/*
 * Turns a character, creating it if needed, to face a map locator's position. The cutscene command
 * completes when the look-at callback runs. ProcessCommandData finds the locator from its area id
 * and name.
 */
using UnityEngine;
using Zenject;

public class CharacterLookAt : CutsceneCommand
{
    [Inject]
    private CharacterManager characterManager;
    [Inject]
    private LocatorLoader _locatorLoader;

    private string _characterName;
    private MapLocator _locator;

    public override void Start()
    {
        base.Start();

        CharacterControl control = characterManager.CreateOrGetCharacter(_characterName);

        control.LookAt(_locator.transform.position,()=>Complete());
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        int areaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string name = commandData.GetParam("LocatorName");

        _locator = _locatorLoader.GetLocator(areaId, name);
    }
}
