/*
 * Places a character, creating it if needed, at a map locator with a Y rotation, resets its state,
 * and then completes at once.
 */
using UnityEngine;
using DG.Tweening;
using Zenject;

public class CharacterCreateAndSet : CutsceneCommand
{
    [Inject]
    private LocatorLoader _locatorLoader;
    [Inject]
    private CharacterManager _characterManager;

    private string _characterName;
    private MapLocator _locator;
    private float _rotation;

    public override void Start()
    {
        base.Start();

        CharacterControl cc = _characterManager.CreateOrGetCharacter(_characterName).SetPosition(_locator.transform.position, new Vector3(0, _rotation, 0));
        // Clears state left over from earlier activity: tweens on the character's transform, its
        // animator, an open speech balloon and any running coroutines.
        cc.transform.DOKill();
        cc.ResetAnimator();
        cc.SpeechBalloon.Hide();
        cc.StopAllCoroutines();

        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _rotation = commandData.GetFloatParam("RotationY");
        // int.Parse throws if the area id text is not an integer.
        int areaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string name = commandData.GetParam("LocatorName");

        _locator = _locatorLoader.GetLocator(areaId, name);
    }
}
