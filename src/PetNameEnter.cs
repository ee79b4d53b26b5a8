/*
 * Shows the pet name popup and waits for the name signal. The handler unlistens before completing,
 * so a later signal cannot complete this step twice. The entered name is not used.
 */
using System;
using Zenject;

public class PetNameEnter : CutsceneCommand
{
    [Inject]
    private PetNameEnterSignal _petNameEnterSignal;

    [Inject]
    private PopupManager _popupManager;

    public override void Start()
    {
        base.Start();
        _popupManager.Show<PetNameEnterPopup>(new PetNameEnterPopupData("PetNameEnterPopup", true));
        _petNameEnterSignal.Listen(OnNameEnterCompleted);
    }

    private void OnNameEnterCompleted(String name)
    {
        _petNameEnterSignal.Unlisten(OnNameEnterCompleted);
        Complete();
    }
}
