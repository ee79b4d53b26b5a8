/*
 * Plays a named action on a character for a duration read from the command data, and completes the
 * cutscene command from the action's completion callback.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Zenject;

public class CharacterPlayAnimation : CutsceneCommand
{
    [Inject]
    private CharacterManager characterManager;

    /// <summary>
    /// These fields are public, so other code can read or set them, but ProcessCommandData
    /// overwrites them.
    /// </summary>
    public string _characterName;
    public string _animationName;
    public float _duration;

    public override void Start()
    {
        base.Start();
        
        CharacterControl control = characterManager.CreateOrGetCharacter(_characterName);
        
        control.PlayAction(_animationName,_duration,()=>Complete());
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _animationName = commandData.GetParam("AnimationName");
        _duration = commandData.GetFloatParam("Duration");

    }
}
