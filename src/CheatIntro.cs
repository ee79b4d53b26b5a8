/*
 * Cheat that closes the cheat popup and opens the intro popup instead.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatIntro : BaseCheat
{
	#region Zenject
	[Inject] private PopupManager _popupManager;
	#endregion

	#region Public Methods
	public override void ApplyCheat()
	{
		_popupManager.Hide<CheatPopup>();
		_popupManager.Show<IntroPopup>();
	}

	public override void Prepare()
	{
	}
	#endregion
}
