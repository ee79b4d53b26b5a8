/*
 * Shows one localized line in a character's speech balloon for a set duration, and completes the
 * cutscene command when the balloon's callback runs.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Zenject;
using com.calnero.localization;
using FluxCore;
using FluxCore.DataGenerator;

public class CharacterSpeechBalloon : CutsceneCommand
{
    [Inject]
    private CharacterManager characterManager;
	
    private string _characterName;
    private string _translationKey;
    private float _duration;
	
    public override void Start()
    {
        base.Start();

        CharacterControl control = characterManager.CreateOrGetCharacter(_characterName);
        FluxCommonData fluxCommonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
        // The PlayerName and PetName placeholders are filled from the Common data set, so the line
        // uses the player and pet names stored there.
        string text = LocalizationManager.Instance.GetLocalizedString(_translationKey, "PlayerName", fluxCommonData.Name,"PetName",fluxCommonData.PetName);
        control.SpeechBalloon.Show(text,_duration,()=>Complete());
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _translationKey = commandData.GetParam("TranslationKey");
        _duration = commandData.GetFloatParam("Duration");

    }
}
