/*
 * Plays a wave on a character, creating it if needed, and completes the cutscene command when the
 * wave callback runs.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Zenject;


public class CharacterWave : CutsceneCommand
{
    [Inject]
    private CharacterManager _characterManager;

    /// <summary>
    /// This field is public, but ProcessCommandData overwrites it from CharacterName.
    /// </summary>
    public string _characterName;

    public override void Start()
    {
        base.Start();

        CharacterControl control = _characterManager.CreateOrGetCharacter(_characterName);

        control.Wave(()=>Complete());
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        
    }
}
