/*
 * Sets the named dialog animation on a character, creating it if needed, and completes the
 * cutscene command within the same call to Start without waiting for any animation.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Zenject;

public class CharacterSetDialogAnimation : CutsceneCommand
{
    [Inject]
    private CharacterManager _characterManager;

    private string _characterName;
    private string _animationName;

    public override void Start()
    {
        base.Start();

        CharacterControl control = _characterManager.CreateOrGetCharacter(_characterName);

        control.SetDialogAnimation(_animationName);
        
        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _animationName = commandData.GetParam("AnimationName");
    }
}
