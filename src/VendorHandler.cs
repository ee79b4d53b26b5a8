/*
 * Handles the game side of vendor account connections: the loading panel, the first-connect gold
 * reward, localized result popups, a data selection popup and the quit prompt after the identifier
 * changes. startLoading records the vendor that later popups insert into their text, so it should
 * run before ShowInfo or reload. ShowInfo always hides the loading panel, shows a popup for
 * failure, ban or creation errors, and then runs the caller's callback followed by the stored
 * completion action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FluxCore;
using FluxCore.Localization;
using FluxCore.DataGenerator;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore.ScriptableObjects;

public class VendorHandler : IVendorHandler
{
    /// <summary>
    /// Set by setOnComplete and run at the end of every ShowInfo.
    /// </summary>
    private Action onComplete;
    /// <summary>
    /// The last vendor passed to startLoading, which ShowInfo and reload use for popup text and for
    /// the FacebookGame check.
    /// </summary>
    private VendorType vendor;
    
    public VendorHandler(PopupManager popupManager, InventoryManager inventoryManager, GameConfigurationManager configurationManager)
    {
        _popupmanager = popupManager;
        _inventoryManager = inventoryManager;
        _configurationManager = configurationManager;
    }

    public void startLoading(VendorType vt)
    {
        vendor = vt;
        LoadingPanel.Show();
    }

    public void endLoading()
    {
        LoadingPanel.Hide();
    }

    public void giveReward(VendorType vt)
    {
        // Only a FacebookGame connection gives a reward; other vendors get nothing.
        if (vt == VendorType.FacebookGame)
        {
            // The gold amount comes from configuration under this key, with 1000 passed as the
            // second argument.
            int goldReward = _configurationManager.GetIntConfiguration("FacebookFirstConnectGoldAmount", 1000);
            _inventoryManager.Process(new ExchangeData(ExchangeType.Money, 1, goldReward));
        }
    }

    public void reload(string anonId)
    {
        // Data sending is turned off before the identifier changes, and the popup's only action
        // quits the application.
        SingletonComponent<DataManager>.Instance.enableSendData = false;
        FluxManager.ChangeFluxUniqueIdentifier(anonId);

        // The replacement pair fills the VendorType placeholder with a key built from the vendor
        // name, such as VendorType.FacebookGame.
        _popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                "ConfirmationPopup",
                "ui.popup.confirmation.vendor.connection.restart.title",
                "ui.popup.confirmation.vendor.connection.restart.definition",
                new string[] { "VendorType", "VendorType." + vendor.ToString() },
                () =>
                {
                    Application.Quit();
                },
                "ui.popup.confirmation.vendor.connection.button.ok"
        ));

    }

    public void cleanUpClient(FluxCore.FluxCoreClient client)
    {
        SingletonComponent<MockScoreManager>.Instance.ClearPlayerPrefData();
    }

    public void setOnComplete(Action oc)
    {
        onComplete = null;
        onComplete = oc;
    }

    public void ShowInfo(ConnectionResult cr)
    {
        // Behaves like the two-argument form with no callback.
        ShowInfo(cr, null);
    }

    public void ShowInfo(ConnectionResult  cr, Action callback)
    {
        // Hides the loading panel for every result before any popup is shown.
        endLoading();
        Debug.Log(cr);

        switch (cr)
        {
            // Success, LogOut and LoginSuccess show no popup.
            case ConnectionResult.Success:
                break;
            case ConnectionResult.Fail:
                // A FacebookGame failure gets its own popup; other vendors get a generic
                // confirmation that names the vendor.
                if (vendor == VendorType.FacebookGame)
                {
                    _popupmanager.Show<ConnectionFailPopup>();
                }
                else
                {
                    _popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                    "ConfirmationPopup",
                    "ui.popup.confirmation.vendor.connection.fail.title",
                    "ui.popup.confirmation.vendor.connection.fail.definition",
                    new string[] { "VendorType", "VendorType." + vendor.ToString() },
                    null,
                    "ui.popup.confirmation.vendor.connection.button.ok"));
                }
                break;
            case ConnectionResult.LogOut:
                break;
            case ConnectionResult.LoginSuccess:
                break;
            case ConnectionResult.Banned:
                _popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                    "ConfirmationPopup",
                    "ui.popup.confirmation.vendor.connection.banned.title",
                    "ui.popup.confirmation.vendor.connection.banned.definition",
                    new string[] { "VendorType", "VendorType." + vendor.ToString() },
                    null,
                    "ui.popup.confirmation.vendor.connection.button.ok"));
                break;
            case ConnectionResult.CannotCreate:
                _popupmanager.Show<ConfirmationPopup>(new ConfirmationPopupData(
                    "ConfirmationPopup",
                    "ui.popup.confirmation.vendor.connection.cannotcreate.title",
                    "ui.popup.confirmation.vendor.connection.cannotcreate.definition",
                    new string[] { "VendorType", "VendorType." + vendor.ToString() },
                    null,
                    "ui.popup.confirmation.vendor.connection.button.ok"));
                break;
        }
        // Runs for every result, including those with no popup, so callers are notified whether or
        // not the connection succeeded.
        doAccept(callback);
    }

    public void ShowSelectionPopUp(VendorType vt, Dictionary<string, SerializableData> dataLocal, Dictionary<string, SerializableData> dataRemote, SelectionPopUpTypes popupType, Action<bool> chooseFunction, Action cancelFunction)
    {
        // Passes both data sets and the callbacks to DataSelectionPopup; the given functions
        // handle the choice and the cancel outcome.
        _popupmanager.Show<DataSelectionPopup>(new DataSelectionPopupData(
            "DataSelectionPopup",
            vt,
            dataLocal,
            dataRemote,
            popupType,
            chooseFunction,
            cancelFunction));
    }

    /// <summary>
    /// Set once in the constructor and used by the reward, popup and reload methods.
    /// </summary>
    PopupManager _popupmanager;
    InventoryManager _inventoryManager;
    GameConfigurationManager _configurationManager;

    /// <summary>
    /// Either action may be null; the callback runs before onComplete.
    /// </summary>
    private void doAccept(Action onAccept)
    {
        if(onAccept != null)
        {
            onAccept();
        }
        if(onComplete != null)
        {
            onComplete();
        }
    }
}
