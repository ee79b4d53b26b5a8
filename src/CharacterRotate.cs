/*
 * Rotates a character, creating it if needed, to a Y angle read from the command data, and
 * completes the cutscene command from the rotation callback.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Zenject;


public class CharacterRotate : CutsceneCommand
{
    [Inject]
    private CharacterManager _characterManager;
	
    /// <summary>
    /// Public fields that ProcessCommandData fills from the CharacterName and Rotation parameters.
    /// </summary>
    public string _characterName;
    public float _rotation;
	
    public override void Start()
    {
        base.Start();

        _characterManager.CreateOrGetCharacter(_characterName).RotateTo(new Vector3(0,_rotation,0),()=>Complete());
    }
    
    public override void Complete()
    {
        base.Complete();
        
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _rotation = commandData.GetFloatParam("Rotation");
    }
}
