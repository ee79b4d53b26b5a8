/*
 * Popup offering buttons that open the player name and pet name popups in their non-first-time
 * mode, plus a close button.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class NameEnterSelectionPopup : BasePopup
{
    [SerializeField]
    private Button NameButton;
    [SerializeField]
    private Button PetNameButton;
    [SerializeField]
    private Button CloseButton;

    private void Start()
    {
        this.NameButton.onClick.AddListener(() =>
        {
            // This popup stays open underneath; the name passed must match the popup's prefab name
            // for the prefab lookup and for a later Hide<NameEnterPopup>.
            this.PopupManager.Show<NameEnterPopup>(new NameEnterPopupData("NameEnterPopup", false));
        });

        this.PetNameButton.onClick.AddListener(() =>
        {
            this.PopupManager.Show<PetNameEnterPopup>(new PetNameEnterPopupData("PetNameEnterPopup", false));
        });

        this.CloseButton.onClick.AddListener(() =>
        {
            this.PopupManager.Hide<NameEnterSelectionPopup>();
        });
    }
}
