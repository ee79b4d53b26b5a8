/*
 * Popup asking the player to like or rate the app, spoken by one of three characters. Its content
 * comes from RateAppPopupData: the content type picks the localization keys for the speech and
 * both buttons, the character picks the shown name and sprite, and the data's Yes and No actions
 * are wired to the buttons. Either button then closes the popup through the popup manager.
 */
using System;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using NCDF;
using Zenject;
using UnityEngine.Events;
using System.Security.Cryptography;
using com.calnero.localization.ui;

public class RateAppPopup : BasePopup
{
    [Inject]
    CharacterInfoManager _characterInfoManager;

    #region Inspector Data

    [SerializeField]
    protected Button YesButton;
    [SerializeField]
    protected Button NoButton;

    [SerializeField]
    protected LocalizedLabelUI YesButtonLabel;   
    [SerializeField]
    protected LocalizedLabelUI NoButtonLabel;
    [SerializeField]
    protected LocalizedLabelUI SpeechLabel;
    [SerializeField]
    protected LocalizedLabelUI CharacterName;

    [SerializeField]
    protected Image CharacterImage;

    #endregion


    protected void Start()
    {
        // Keeps the background blocker in place but switches it to its invisible state while this
        // popup shows.
        this.PopupManager.SetBlockerInvisible();
        // Any other data type, including null, logs an error and closes at once without wiring the
        // buttons.
        if(!(this.Data is RateAppPopupData rateData))
        {
            LogManager.sendLogErrorEvent("RateAppPopupData is null");
            this.SelfClose();
            return;
        }

        switch (rateData.Type)
        {
            case RateAppPopupData.ContentType.Like:
                this.YesButtonLabel.SetLocalizationTextKey("ui.popup.rateapp.like.button.yes");
                this.NoButtonLabel.SetLocalizationTextKey("ui.popup.rateapp.like.button.no");
                this.SpeechLabel.SetLocalizationTextKey("ui.popup.rateapp.like.text");           
                break;
            case RateAppPopupData.ContentType.Rate:
                this.YesButtonLabel.SetLocalizationTextKey("ui.popup.rateapp.rate.button.yes");
                this.NoButtonLabel.SetLocalizationTextKey("ui.popup.rateapp.rate.button.no");
                this.SpeechLabel.SetLocalizationTextKey("ui.popup.rateapp.rate.text");
                break;
        }

        this.SetCharacter(rateData.DisplayCharacter);

        // UnityEvent listeners run in the order added, so the data's action runs before the popup
        // starts hiding.
        this.YesButton.onClick.AddListener(rateData.YesAction);
        this.YesButton.onClick.AddListener(this.SelfClose);
        this.NoButton.onClick.AddListener(rateData.NoAction);
        this.NoButton.onClick.AddListener(this.SelfClose);
    }

    void SelfClose()
    {
        this.PopupManager.Hide<RateAppPopup>();
    }

    void SetCharacter(RateAppPopupData.Character displayCharacter)
    {
        string characterName = null;
        Sprite characterSprite = null;
        
        switch(displayCharacter)
        {
            case RateAppPopupData.Character.Meg:
                // Each character's display name comes from its template and is then used as a
                // localization key for the name label.
                characterName = this._characterInfoManager.GetCharacterByTemplateName("Meg").Name;
                characterSprite = this._characterInfoManager.GetSpeakerSprite("Meg_Happy_image");
                break;
            case RateAppPopupData.Character.Bruno:
                characterName = this._characterInfoManager.GetCharacterByTemplateName("Bruno").Name;
                characterSprite = this._characterInfoManager.GetSpeakerSprite("Bruno_Default_image");
                break;     
            case RateAppPopupData.Character.Janet:
                characterName = this._characterInfoManager.GetCharacterByTemplateName("Janet").Name;
                characterSprite = this._characterInfoManager.GetSpeakerSprite("Janet_HandsOutreached_image");
                break;    
        }

        // Every Character value is handled above, so both the name and the sprite are set here.
        this.CharacterName.SetLocalizationTextKey(characterName);
        this.CharacterImage.sprite = characterSprite;
    }
}
