/*
 * Lets the player pick between a local and a remote save snapshot, showing the level and gold of
 * each. Start reads the typed popup data and wires two toggles that act as a mutually exclusive
 * pair, so the choose button is enabled only while one of them is ticked. Choosing opens a
 * confirmation popup whose texts depend on the selection type and the chosen side. Confirming
 * passes true for local or false for remote to chooseFunction and hides this popup, while closing
 * calls cancelFunction instead.
 */
using FluxCore;
using UnityEngine;

public class DataSelectionPopup : BasePopup
{
    [SerializeField] private UnityEngine.UI.Button ChooseButton;
    [SerializeField] private UnityEngine.UI.Button CloseButton;
    [SerializeField] private UnityEngine.UI.Text LocalLevel;
    [SerializeField] private UnityEngine.UI.Text LocalCoin;
    [SerializeField] private UnityEngine.UI.Text RemoteLevel;
    [SerializeField] private UnityEngine.UI.Text RemoteCoin; 
    [SerializeField] private UnityEngine.UI.Toggle LocalToggle;
    [SerializeField] private UnityEngine.UI.Toggle RemoteToggle;
    [SerializeField] private com.calnero.localization.ui.LocalizedLabelUI title;
    [SerializeField] private com.calnero.localization.ui.LocalizedLabelUI description;
    
	[Zenject.Inject] private PopupManager popupmanager;

    /// <summary>
    /// Typed view of base.Data, set in Start. base.Data must be a DataSelectionPopupData; otherwise
    /// this is null and Start fails at its first member access.
    /// </summary>
    private DataSelectionPopupData Data;

    void Start()
    {
        Data = base.Data as DataSelectionPopupData;
        // Both toggles start off and the button starts disabled, so nothing can be confirmed until
        // the player picks a side.
        RemoteToggle.isOn = false;
        LocalToggle.isOn = false;
        ChooseButton.interactable = false;
        LocalToggle.onValueChanged.AddListener(state =>
        {
            if (state)
            {
                // The other toggle is switched off first for a reason. If it was on, its own
                // listener runs with false and disables the button, and the next line then
                // re-enables it. Swapping these two lines would leave the button disabled after
                // switching sides.
                RemoteToggle.isOn = false;
                ChooseButton.interactable = true;
            }
            else
            {
                // Unticking the selected side leaves nothing chosen, so the button is disabled
                // again.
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
            // Three selection types are handled. For any other type the click does nothing and the
            // popup stays open.
            if (Data.type == FluxCore.ScriptableObjects.SelectionPopUpTypes.VendorConnect)
            {
                // The else branch means remote. The button is only interactable while one toggle
                // is on, so LocalToggle being off implies RemoteToggle is on.
                if (LocalToggle.isOn)
                {
                    // The VendorType pair is passed as localization arguments; for example, a vt
                    // named X gives the argument key VendorType.X. Confirming reports true for
                    // local and closes, while the second button does nothing and leaves this popup
                    // open for another choice.
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup",//name
                        "ui.popup.confirmation.vendor.connection.merge.choose.device.title",
                        "ui.popup.confirmation.vendor.connection.merge.choose.device.definition",
                        new[] { "VendorType", "VendorType." + Data.vt.ToString() },
                        () => { Data.chooseFunction(true); Close(); }, "ui.popup.confirmation.vendor.connection.choose.button.ok",
                        () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no"));
                }
                else
                {
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup",//name
                        "ui.popup.confirmation.vendor.connection.merge.choose.remote.title",
                        "ui.popup.confirmation.vendor.connection.merge.choose.remote.definition",
                        new[] { "VendorType", "VendorType." + Data.vt.ToString() },
                        () => { Data.chooseFunction(false); Close(); }, "ui.popup.confirmation.vendor.connection.choose.button.ok",
                        () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no"));
                }
            }
            else if (Data.type == FluxCore.ScriptableObjects.SelectionPopUpTypes.MultipleVendorConnectOrSwitch)
            {
                if (LocalToggle.isOn)
                {
                    // Only a confirm action is given here: the second callback is null and its
                    // label is empty.
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup",//name
                        "ui.popup.confirmation.vendor.connection.switch.choose.device.title",
                        "ui.popup.confirmation.vendor.connection.switch.choose.device.definition",
                        new[] { "VendorType", "VendorType." + Data.vt.ToString() },
                        () => { Data.chooseFunction(true); Close(); }, "ui.popup.confirmation.vendor.connection.choose.button.ok",
                        null, ""));
                }
                else
                {
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup",//name
                        "ui.popup.confirmation.vendor.connection.switch.choose.remote.title",
                        "ui.popup.confirmation.vendor.connection.switch.choose.remote.definition",
                        new[] { "VendorType", "VendorType." + Data.vt.ToString() },
                        () => { Data.chooseFunction(false); Close(); }, "ui.popup.confirmation.vendor.connection.choose.button.ok",
                        () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no"));
                }
            }
            else if (Data.type == FluxCore.ScriptableObjects.SelectionPopUpTypes.NoVendorNoInternet)
            {
                if (LocalToggle.isOn)
                {
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup",//name
                        "ui.popup.confirmation.vendor.connection.merge.choose.device.title",
                        "ui.popup.confirmation.vendor.connection.merge.choose.device.definition",
                        new[] { "VendorType", "VendorType." + Data.vt.ToString() },
                        () => { Data.chooseFunction(true); Close(); }, "ui.popup.confirmation.vendor.connection.choose.button.ok",
                        () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no"));
                }
                else
                {
                    popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData("ConfirmationPopup",//name
                        "ui.popup.confirmation.vendor.connection.switch.choose.remote.title",
                        "ui.popup.confirmation.vendor.connection.switch.choose.remote.definition",
                        new[] { "VendorType", "VendorType." + Data.vt.ToString() },
                        () => { Data.chooseFunction(false); Close(); }, "ui.popup.confirmation.vendor.connection.choose.button.ok",
                        () => { }, "ui.popup.confirmation.vendor.connection.choose.button.no"));
                }
            }
        });

        CloseButton.onClick.AddListener(() =>
        {
            // Cancel goes to cancelFunction and never to chooseFunction, so callers can tell a
            // dismissal from either choice.
            Data.cancelFunction();
            Close();
        });
        // The key is built from the lowercased type name; for example, VendorConnect gives
        // ui.popup.dataselection.vendorconnect.title. Every type therefore needs matching title
        // and description entries.
        title.SetLocalizationTextKey("ui.popup.dataselection." + (Data.type).ToString().ToLower() + ".title", new[] { "VendorType", "VendorType." + Data.vt.ToString() });
        description.SetLocalizationTextKey("ui.popup.dataselection." + (Data.type).ToString().ToLower() + ".description", new[] { "VendorType", "VendorType." + Data.vt.ToString() });
        // Each snapshot must hold a FluxCommonData under Common and a FluxInventoryData under
        // Inventory. A missing key throws KeyNotFoundException, and a wrong type throws
        // InvalidCastException.
        LocalLevel.text = ((FluxCommonData)Data.dataLocal["Common"]).Level.ToString();
        // Score is keyed by the integer value of the Gold constant written as a string, so that
        // entry must exist in both inventories for this lookup to succeed.
        LocalCoin.text = ((FluxInventoryData)Data.dataLocal["Inventory"]).Score[((int)FluxCore.Constants.FluxMonetize.Gold).ToString()].ToString();
        RemoteLevel.text = ((FluxCommonData)Data.dataRemote["Common"]).Level.ToString();
        RemoteCoin.text = ((FluxInventoryData)Data.dataRemote["Inventory"]).Score[((int)FluxCore.Constants.FluxMonetize.Gold).ToString()].ToString();
    }

    void Close()
    {
        this.PopupManager.Hide<DataSelectionPopup>();
    }
}
