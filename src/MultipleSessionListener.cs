/*
 * Registers itself as the session manager's multiple-session callback while alive. When called, it
 * stops data loading and sending and shows a popup.
 */
using FluxCore;
using FluxCore.DataGenerator;
using Zenject;

public class MultipleSessionListener : IInitializable, System.IDisposable
{
	[Inject] private DataManager _dataManager;
	[Inject] private PopupManager _popupManager;

	public void Initialize()
	{
		// Plain assignment replaces any earlier callback, and Dispose sets it back to null.
		FluxSessionManager.onMultipleSession = OnMultipleSession;
	}

	public void Dispose()
	{
		FluxSessionManager.onMultipleSession = null;
	}

	private void OnMultipleSession()
	{
		_dataManager.enableLoadData = false;
		_dataManager.enableSendData = false;
		
		_popupManager.Show<MultipleSessionPopup>();
	}
}
