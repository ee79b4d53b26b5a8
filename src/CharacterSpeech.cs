/*
 * Plays a named group of speech bubbles as a timed sequence. Each entry shows a localized line
 * over its speaker's head and then waits for its duration before the next entry starts. The
 * command completes when the whole sequence ends.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;
using com.calnero.localization;
using FluxCore;
using FluxCore.DataGenerator;

public class CharacterSpeech : CutsceneCommand
{
    [Inject]
    private SpeechManager _speechManager;
    [Inject]
    private CharacterManager _characterManager;
    [Inject]
    private CharacterInfoManager _characterInfoManager;
    
    private string _bubbleName;


    public override void Start()
    {
        base.Start();
        FluxCommonData fluxCommonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
        SpeechBubble speechBubble = _speechManager.FindGroup(_bubbleName);

        Sequence sequence = DOTween.Sequence();
        string text;
        // Each callback captures its own data, because a foreach variable is new on each pass. The
        // shared text variable is written and read inside only one callback at a time.
        foreach (SpeechBubbleData data in speechBubble.SpeechBubbleData)
        {
            sequence.AppendCallback(() =>
            {
                CharacterControl cc = _characterManager.CreateOrGetCharacter(_characterInfoManager.GetCharacterById(data.SpeakerId).TemplateName);
                text = LocalizationManager.Instance.GetLocalizedString(data.Text,"PlayerName", fluxCommonData.Name, "PetName", fluxCommonData.PetName);
                 cc.SpeechBalloon.Show(text,data.Duration);
            }).AppendInterval(data.Duration);
        }

        sequence.OnComplete(()=>Complete());
    }

    public override void ProcessCommandData()
    {
        _bubbleName = commandData.GetParam("BubbleName");
    }
}
