/*
 * Walks a character to a map locator and completes the cutscene command from the move callback,
 * whatever the result of the move.
 */
using UnityEngine;
using Zenject;

public class CharacterWalkTo : CutsceneCommand
{
    [Inject]
    private LocatorLoader _locatorLoader;
    [Inject]
    private CharacterManager _characterManager;

    private string _characterName;
    private MapLocator _locator;

    public override void Start()
    {
        base.Start();

        CharacterControl cc = _characterManager.CreateOrGetCharacter(_characterName);
        CharacterAI characterAI = cc.GetComponent<CharacterAI>();
        // The character stands up first only when it is the one seated at its current locator's
        // sit locator. A character near a seat that another character uses is not made to stand.
        if (characterAI.GetCurrentLocator() != null && characterAI.GetCurrentLocator().HasSitLocator() && characterAI.GetCurrentLocator().GetSitLocator().GetCharacter() == cc)
        {
            characterAI.Stand();
        }

        cc.MoveTo(_locator.transform, (success, status) => { Complete(); });
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        int areaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string name = commandData.GetParam("LocatorName");

        _locator = _locatorLoader.GetLocator(areaId, name);
    }
}
