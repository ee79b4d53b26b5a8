/*
 * Lets the player enter a pet name, prefilled from the "Common" data. On OK it saves the name and
 * fires the name signal before hiding. An empty entry is stored and signalled as the default-name
 * key. While the on-screen keyboard is visible, the popup is raised by part of the canvas height.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PetNameEnterPopup : BasePopup
{
    [Inject]
	private DataManager _dataManager;

	[SerializeField]
	private Button OKButton;
	[SerializeField]
	private InputField NameField;

	[Inject]
	private PetNameEnterSignal petNameEnterSignal;

	private string initialName;

	private PetNameEnterPopupData Data;
	private bool isTextFieldSelected;

	private const string defaultName = "default.petname";

	private bool isElevated;

	private void Start()
	{
		Data = base.Data as PetNameEnterPopupData;

		OKButton.onClick.AddListener(OnOKClicked);
		NameField.GetComponent<OnSelectDetector>().OnSelectAction = OnNameFieldSelect;

		initialName = _dataManager.GetFluxData<FluxCommonData>("Common").PetName;
		// The default-name key or a single space counts as no name, so the field starts empty.
		NameField.text = initialName == defaultName || initialName == " " ? string.Empty : initialName;
	}

	private void Update()
	{
		var keyboardOpenned = TouchScreenKeyboard.visible;

		if (keyboardOpenned)
		{
			if (!isElevated)
			{
				// Tweens up by 27% of the canvas height over 0.1s, for example 518.4 units on a
				// 1920-high canvas. isElevated makes this run once per keyboard opening.
				transform.DOLocalMoveY(GetComponentInParent<Canvas>().transform.GetRect().height * 0.27f, 0.1f);
				isElevated = true;
			}
		}
		else
		{
			if (isElevated)
			{
				transform.DOLocalMoveY(0, 0.1f);
				isElevated = false;
			}
		}
	}

	private void OnNameFieldSelect()
	{
		if (isTextFieldSelected)
		{
			return;
		}

		isTextFieldSelected = true;
	}

	private void OnOKClicked()
	{
		// Compares with the loaded name, not the shown text. A default name shows as empty, so OK
		// on an empty field still writes and syncs the default key.
		if (NameField.text != initialName)
		{
			var data = _dataManager.GetFluxData<FluxCommonData>("Common");
			data.PetName = string.IsNullOrEmpty(NameField.text) ? defaultName : NameField.text;
			_dataManager.SyncFluxData("Common", data);
		}
		petNameEnterSignal.Fire(string.IsNullOrEmpty(NameField.text) ? defaultName : NameField.text);
		Close();
	}

	private void Close()
	{
		PopupManager.Hide<PetNameEnterPopup>();
	}
}

public class PetNameEnterPopupData : PopupData
{
	public bool isFirstTime;

	public PetNameEnterPopupData(string name, bool isFirstTime, Action callback = null, Transform parent = null, List<object> quickParameters = null) : base(name, callback, parent, quickParameters)
	{
		this.isFirstTime = isFirstTime;
	}
}
