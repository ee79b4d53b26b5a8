/*
 * Popup for entering the player's name, stored as the Name of the "Common" flux data. It prefills
 * the field from that data, lifts itself while the on-screen keyboard shows, and logs analytics
 * actions that differ between first-time and later use. On OK it saves a changed name, fires
 * NameEnterSignal with the resulting name and closes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FluxCore;
using FluxCore.DataGenerator;
using NCDF;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class NameEnterPopup : BasePopup
{
    [Inject]
    private LogManager _logManager;

    [Inject]
    private DataManager _dataManager;

    [SerializeField]
    private Button OKButton;

    [SerializeField]
    private InputField NameField;

    [Inject] 
    private NameEnterSignal nameEnterSignal;

    private String initialName;

    private NameEnterPopupData Data;
    private bool isTextFieldSelected = false;

    /// <summary>
    /// Placeholder stored when the field is left empty; on reopen it shows as an empty field again.
    /// </summary>
    const string defaultName = "default.name";

    private bool isElevated;

    void Start()
    {      
        // Expects NameEnterPopupData; the isFirstTime reads below need this to be non-null.
        this.Data = base.Data as NameEnterPopupData;

        if (this.Data.isFirstTime)
        {
            _logManager.logAction(200010);
        }

        this.OKButton.onClick.AddListener(this.OnOKClicked);
        this.NameField.GetComponent<OnSelectDetector>().OnSelectAction = this.OnNameFieldSelect;

        this.initialName = this._dataManager.GetFluxData<FluxCommonData>("Common").Name;
        // The placeholder name and a single space both display as an empty field.
        this.NameField.text = this.initialName == defaultName || this.initialName == " " ? string.Empty : this.initialName;
    }

    private void Update()
    {
        // isElevated makes each tween start once per keyboard show or hide rather than every
        // frame; e.g. a canvas 1920 units tall lifts the popup to local y 518.4 over 0.1 s.
        if (TouchScreenKeyboard.visible)
        {
            if (!this.isElevated)
            {
                this.transform.DOLocalMoveY((this.GetComponentInParent<Canvas>().transform as RectTransform).rect.height * 0.27f, 0.1f);
                this.isElevated = true;
            }
        }
        else
        {
            if (this.isElevated)
            {
                this.transform.DOLocalMoveY(0, 0.1f);
                this.isElevated = false;
            }
        }
    }

    private void OnNameFieldSelect()
    {
        // Logs only on the first selection during this popup's lifetime.
        if (this.isTextFieldSelected)
            return;

        this.isTextFieldSelected = true;
        if (this.Data.isFirstTime)
        {
            this._logManager.logAction(200011);
        }
        else
        {
            this._logManager.logAction(200405);
        }
    }

    void OnOKClicked()
    {
        if (this.Data.isFirstTime)
        {
            _logManager.logAction(200012, 0, new Dictionary<string, object>() { { "name", this.NameField.text } });
        }
        else
        {
            _logManager.logAction(200406);
        }

        // Saves only when the text differs; e.g. an initial name " " with an empty field still
        // differs, so default.name is written and synced.
        if (this.NameField.text != this.initialName)
        {
            FluxCommonData common = this._dataManager.GetFluxData<FluxCommonData>("Common");
            common.Name = string.IsNullOrEmpty(this.NameField.text) ? defaultName : this.NameField.text;
            this._dataManager.SyncFluxData("Common", common);
        }

        // The signal gets the same name that would be stored, with empty text replaced by the
        // placeholder.
        this.nameEnterSignal.Fire(string.IsNullOrEmpty(this.NameField.text) ? NameEnterPopup.defaultName : this.NameField.text);

        this.Close();
    }

    void Close()
    {
        this.PopupManager.Hide<NameEnterPopup>();
    }
}
