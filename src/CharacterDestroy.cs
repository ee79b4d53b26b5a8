/*
 * Removes the named character through the character manager and completes the cutscene command
 * within the same call to Start.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Zenject;

public class CharacterDestroy : CutsceneCommand
{
    [Inject]
    private CharacterManager _characterManager;

    private string _characterName;

    public override void Start()
    {
        base.Start();
        _characterManager.DestroyCharacter(_characterName);

        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
    }
}
