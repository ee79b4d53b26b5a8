/*
 * Shows the player name popup and completes on the first name signal. It unlistens first, so later
 * signals are ignored, and the name itself is discarded.
 */
using Zenject;

public class PlayerNameEnter : CutsceneCommand
{
    [Inject]
    private NameEnterSignal _nameEnterSignal;

    [Inject]
    private PopupManager _popupManager;

    public override void Start()
    {
        base.Start();

        _popupManager.Show<NameEnterPopup>(new NameEnterPopupData("NameEnterPopup", true));

        _nameEnterSignal.Listen(OnNameEnterCompleted);
    }

    private void OnNameEnterCompleted(string name)
    {
        _nameEnterSignal.Unlisten(OnNameEnterCompleted);
        Complete();
    }
}
