/*
 * Cheat that closes the cheat popup and starts the first AutoPlayer found in the loaded scene; it
 * takes no arguments.
 */
using System;

using com.calnero.managers.cheatManager;

using UnityEngine;

using Zenject;

public class CheatAutoPlay : BaseCheat
{
	#region Zenject
	[Inject] PopupManager _popupManager;
	#endregion

	#region Public Methods
	public override void ApplyCheat()
	{
		_popupManager.Hide<CheatPopup>();
		UnityEngine.Object.FindObjectOfType<AutoPlayer>().Run();
	}

	public override void Prepare()
	{
	}
	#endregion
}
