/*
 * Popup whose OK button closes it through PopupManager.Hide<NoLevelPopup>.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

public class NoLevelPopup : BasePopup
{
	[SerializeField] private Button OkButton;
	
	private void Start()
	{
		OkButton.onClick.AddListener(() => PopupManager.Hide<NoLevelPopup>()); 
	}
}
