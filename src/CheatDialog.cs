/*
 * Cheat that starts a dialog by ID, either typed into DialogID or picked from one button per
 * dialog, and sets the global dialog debug title flag.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatDialog : BaseCheat
{
	#region Zenject
	[Inject] private PopupManager _popupManager;
	[Inject] private DialogManager _dialogManager;
	#endregion

	#region Fields
	/// <summary>
	/// Last dialog ID used; kept between applies, so an empty DialogID argument replays it.
	/// </summary>
	private string _dialogID;
	#endregion

	#region Public Methods
	public override void ApplyCheat()
	{
		DialogDebugTitle.Active = CheatArgumentHelper.GetBoolArgument(this, "TitleEnable").Value;
		// Prepare clears DialogID, so an id a button stored in _dialogID is used here unless text
		// has been typed since.
		if (string.IsNullOrEmpty(CheatArgumentHelper.GetStringArgument(this, "DialogID")) == false)
		{
			_dialogID = CheatArgumentHelper.GetStringArgument(this, "DialogID");
		}
		_popupManager.Hide<CheatPopup>();
		_dialogManager.StartDialog(_dialogID);
	}

	public override void Prepare()
	{
		CheatArgumentHelper.SetBoolArgument(this, "TitleEnable", DialogDebugTitle.Active);
		CheatArgumentHelper.SetStringArgument(this, "DialogID", string.Empty);

		foreach (var dialog in _dialogManager.Dialogs.Dialogs)
		{
			CheatArgumentHelper.SetButtonArgument(this, dialog.id, () =>
			{
				_dialogID = dialog.id;
				ApplyCheat();
			});
		}
	}
	#endregion
}
