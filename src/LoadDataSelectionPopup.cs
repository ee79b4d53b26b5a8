/*
 * Asks the player whether to keep the local save or load the remote one, showing level and gold
 * for both. The toggles are wired as a mutually exclusive pair that gates the choose button.
 * Picking local only reports true. Picking remote reports false, stops data sending, deletes the
 * stored user id and shows a confirmation whose action quits the application.
 */
using FluxCore;
using UnityEngine;

public class LoadDataSelectionPopup : BasePopup
{
    [SerializeField] private UnityEngine.UI.Button ChooseButton;
    [SerializeField] private UnityEngine.UI.Button CloseButton;
    [SerializeField] private UnityEngine.UI.Text LocalLevel;
    [SerializeField] private UnityEngine.UI.Text RemoteLevel;
    [SerializeField] private UnityEngine.UI.Text LocalCoin;
    [SerializeField] private UnityEngine.UI.Text RemoteCoin;
    [SerializeField] private UnityEngine.UI.Toggle LocalToggle;
    [SerializeField] private UnityEngine.UI.Toggle RemoteToggle;
    [SerializeField] private com.calnero.localization.ui.LocalizedLabelUI title;
    [SerializeField] private com.calnero.localization.ui.LocalizedLabelUI description;

	[Zenject.Inject] private FluxCore.DataGenerator.DataManager _dataManager;
    
    private LoadDataSelectionPopupData Data;

    void Start()
    {
        Data = base.Data as LoadDataSelectionPopupData;
        RemoteToggle.isOn = false;
        LocalToggle.isOn = false;
        ChooseButton.interactable = false;
        LocalToggle.onValueChanged.AddListener(state =>
        {
            if (state)
            {
                // The other toggle is switched off before the button is enabled. Its listener runs
                // with false and would otherwise disable the button after this line.
                RemoteToggle.isOn = false;
                ChooseButton.interactable = true;
            }
            else
            {
                ChooseButton.interactable = false;
            }
        });
        RemoteToggle.onValueChanged.AddListener(state =>
        {
            if (state)
            {
                LocalToggle.isOn = false;
                ChooseButton.interactable = true;
            }
            else
            {
                ChooseButton.interactable = false;
            }
        });
        ChooseButton.onClick.AddListener(() =>
        {
            // The choice is reported before hiding. LocalToggle is read again after Close, and the
            // restart path runs only when remote was chosen.
            Data.chooseFunction(LocalToggle.isOn);
            Close();
            if (!LocalToggle.isOn)
            {
                _dataManager.enableSendData = false;
                // Disabling sending and removing the FluxAppUserID preference both happen before
                // the restart prompt, whose only action quits the application.
                PlayerPrefs.DeleteKey("FluxAppUserID");
                PopupManager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup",//name
                    "ui.popup.confirmation.vendor.connection.restart.title",
                    "ui.popup.confirmation.vendor.connection.restart.definition",
                    null,
                    () => { Application.Quit(); }, "ui.popup.confirmation.vendor.connection.button.ok",
                    null, ""));
            }
        });

        CloseButton.onClick.AddListener(() =>
        {
            // Closing counts as keeping local data: chooseFunction gets true, and none of the
            // restart steps run.
            Data.chooseFunction(true);
            Close();
        });
        title.SetLocalizationTextKey("ui.popup.dataselection.load.title");
        description.SetLocalizationTextKey("ui.popup.dataselection.load.description");
        // Common must be a FluxCommonData and Inventory a FluxInventoryData with a gold score
        // entry in both snapshots, or Start throws.
        LocalLevel.text = ((FluxCommonData)Data.dataLocal["Common"]).Level.ToString();
        LocalCoin.text = ((FluxInventoryData)Data.dataLocal["Inventory"]).Score[((int)FluxCore.Constants.FluxMonetize.Gold).ToString()].ToString();
        RemoteLevel.text = ((FluxCommonData)Data.dataRemote["Common"]).Level.ToString();
        RemoteCoin.text = ((FluxInventoryData)Data.dataRemote["Inventory"]).Score[((int)FluxCore.Constants.FluxMonetize.Gold).ToString()].ToString();
    }

    void Close()
    {
        this.PopupManager.Hide<LoadDataSelectionPopup>();
    }
}
