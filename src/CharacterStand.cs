/*
 * Makes a character stand up when its current locator has a stand locator, then completes the
 * cutscene command at once in either case.
 */
using UnityEngine;
using Zenject;

public class CharacterStand : CutsceneCommand
{
    [Inject]
    private CharacterManager _characterManager;

    private string _characterName;

    public override void Start()
    {
        base.Start();
        CharacterControl cc = _characterManager.CreateOrGetCharacter(_characterName);

        CharacterAI characterAI = cc.GetComponent<CharacterAI>();

        // A character with no current locator is left as it is.
        if (characterAI.GetCurrentLocator() != null && characterAI.GetCurrentLocator().HasStandLocator())
        {
            characterAI.Stand();
        }

        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
    }
}
