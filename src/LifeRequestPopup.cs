/*
 * Lets the player choose friends to send lives to or ask lives from, with the mode taken from
 * LifeRequestPopupData.IsSend. Start wires the buttons, sets the title, fetches the vendor social
 * API (logging an error and stopping if there is none), claims the HUD and refreshes on each login
 * success. UpdateState hides every view, then shows the connect prompt, the no-friends view, the
 * all-sent view or a friend list built by LoadFriends. Row and select-all toggles decide which
 * send or ask button is active, and sending passes the checked friends on before closing.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using FluxCore;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.localization.ui;

public class LifeRequestPopup : BasePopup
{
    [Inject]
    private SceneResourceHolder _sceneResourceHolder;

    [Inject]
    private SocialInteractionManager _socialInteractionManager;

    [Inject]
    private SocialApiManager _socialApiManager;

    [Inject]
    private FriendManager _friendManager;

    [SerializeField]
    protected Button CloseButton;
    [SerializeField]
    protected LocalizedLabelUI TitleLabel;
    [SerializeField]
    protected Transform ItemParent;

    [Header("Container")]
    [SerializeField]
    protected GameObject NotConnectedContainer;
    [SerializeField]
    protected GameObject AllSentContainer;
    [SerializeField]
    protected GameObject NoFriendContainer;
    [SerializeField]
    protected GameObject FriendListContainer;

    [Header("Select All")]
    [SerializeField]
    protected Button SelectAllButton;
    [SerializeField]
    protected Toggle SelectAllToggle;

    [Header("Buttons")]
    [SerializeField]
    protected Button SendButton;
    [SerializeField]
    protected Button SendButtonPassive;
    [SerializeField]
    protected Button AskButton;
    [SerializeField]
    protected Button AskButtonPassive;
    [SerializeField]
    protected Button OkButton;
    [SerializeField]
    protected VendorConnectionButton ConnectButton;

    [Header("Prefabs")]
    [SerializeField]
    protected LifeRequestFriendItem FriendItemPrefab;

    private List<LifeRequestFriendItem> _friendItems = new List<LifeRequestFriendItem>();

    private LifeRequestPopupData _popupData;
    /// <summary>
    /// False means ask mode; it stays false when Data is not a LifeRequestPopupData.
    /// </summary>
    private bool _isSend;
    private SocialApi _socialApi;
    
    protected void Start()
    {
        AskButton.onClick.AddListener(OnAskClicked);
        SendButton.onClick.AddListener(OnSendClicked);
        CloseButton.onClick.AddListener(OnCloseButtonClicked);
        OkButton.onClick.AddListener(OnCloseButtonClicked);
        SelectAllButton.onClick.AddListener(OnSelectAllButtonClicked);
        SelectAllToggle.onValueChanged.AddListener(OnSelectAllToggleChanged);
        _popupData = Data as LifeRequestPopupData;
        
        if (_popupData != null)
        {
            _isSend = _popupData.IsSend;
        }

        if (_isSend)
        {
            TitleLabel.SetLocalizationTextKey("ui.popup.liferequest.send.title");
        }
        else
        {
            TitleLabel.SetLocalizationTextKey("ui.popup.liferequest.ask.title");
        }

        _socialApi = _socialApiManager.getSocialApi(VendorType.Facebook);
        
        // Without a social API the popup stays open with its main containers hidden, no HUD claim
        // and no login subscription; OnClose's null check covers the unsubscribe.
        if (_socialApi == null)
        {
            LogManager.sendLogErrorEvent("Facebook is disabled!!!", LogPriority.High);
            NotConnectedContainer.SetActive(false);
            AllSentContainer.SetActive(false);
            FriendListContainer.SetActive(false);
            return;
        }

        // HUD calls are keyed by this object's name, and OnClose and OnDestroy reverse them with
        // the same key.
        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.HideAllExceptTop(name);
            _sceneResourceHolder.Hud.HideSettingsButton(name);
            _sceneResourceHolder.Hud.DisableInteractions(name);
            _sceneResourceHolder.Hud.SetChildIndexTopOfPopups(name);
        }

        // Re-evaluates the view after a login through the connect button, e.g. moving from the
        // connect prompt to the friend list.
        _socialApi.OnLoginSuccess += UpdateState;

        UpdateState();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (_sceneResourceHolder.Hud != null)
        {
            _sceneResourceHolder.Hud.ShowAllExceptTop(name);
            _sceneResourceHolder.Hud.ShowSettingsButton(name);
            _sceneResourceHolder.Hud.EnableInteractions(name);
        }

        if(_socialApi != null)
            _socialApi.OnLoginSuccess -= UpdateState;
    }

    private void OnDestroy()
    {
        base.OnDestroy();

        if (_sceneResourceHolder.Hud != null)
        {
           _sceneResourceHolder.Hud.SetChildIndexBelowOfPopups(name);
        }
    }

    private void UpdateState()
    {
        // Everything is switched off first so each branch below turns on only its own view.
        NotConnectedContainer.SetActive(false);
        AllSentContainer.SetActive(false);
        FriendListContainer.SetActive(false);
        SelectAllButton.gameObject.SetActive(false);
        SendButton.gameObject.SetActive(false);
        SendButtonPassive.gameObject.SetActive(false);
        AskButton.gameObject.SetActive(false);
        AskButtonPassive.gameObject.SetActive(false);
        OkButton.gameObject.SetActive(false);
        ConnectButton.gameObject.SetActive(false);
        // A pending reconnect is treated the same as not being connected.
        if (!_socialApi.IsActive || _socialApi.isReconnectNeeded)
        {
            NotConnectedContainer.SetActive(true);
            ConnectButton.gameObject.SetActive(true);
        }
        else if (_friendManager.LoadAllFriends().Count == 0)
        {
            NoFriendContainer.SetActive(true);
        }
        else
        {
            List<FriendInfo> allFriends = _isSend
                ? _socialInteractionManager.GetGiftSendableFriends()
                : _socialInteractionManager.GetGiftAskableFriends();
            LoadFriends(allFriends);
            bool _hasFriendToInvite = _friendItems.Count > 0;
            if (_hasFriendToInvite)
            {
                SelectAllButton.gameObject.SetActive(true);
                // The list opens in a selected state: the active button is shown directly, and
                // turning the toggle on checks every row through OnSelectAllToggleChanged when its
                // value changes.
                UpdateButton(true);
                FriendListContainer.SetActive(true);
                SelectAllToggle.isOn = true;
            }
            else
            {
                AllSentContainer.SetActive(true);
                OkButton.gameObject.SetActive(true);
            }
        }
    }

    private void LoadFriends(List<FriendInfo> friendInfos)
    {
        // Every existing child under ItemParent is destroyed before the new rows are created.
        _friendItems.Clear();
        for (var i = ItemParent.childCount - 1; i >= 0 ; i--)
        {
            Destroy(ItemParent.GetChild(i).gameObject);
        }
        foreach (var info in friendInfos)
        {
            var newItem = Instantiate(FriendItemPrefab, ItemParent);
            newItem.SetData(info);
            // Each new row gets the popup's handler, so any row change recomputes the button
            // state.
            newItem.OnSelect += OnFriendItemSelect;
            _friendItems.Add(newItem);
        }
    }

    private void OnFriendItemSelect(FriendInfo info, bool isSelected)
    {
        // Any checked row enables the active button, e.g. unchecking the last checked row swaps in
        // the passive one.
        bool isSelectedAny = _friendItems.Count(f => f.IsSelected()) > 0;
        UpdateButton(isSelectedAny);
    }

    private void UpdateButton(bool isSelectedAny)
    {
        // Only the button pair for the current mode is touched; the other pair stays hidden from
        // UpdateState.
        if (_isSend)
        {
            SendButton.gameObject.SetActive(isSelectedAny);
            SendButtonPassive.gameObject.SetActive(!isSelectedAny);
        }
        else
        {
            AskButton.gameObject.SetActive(isSelectedAny);
            AskButtonPassive.gameObject.SetActive(!isSelectedAny);
        }
    }

    private void OnSelectAllButtonClicked()
    {
        // Flips the toggle; its change handler then applies the new state to every row.
        SelectAllToggle.isOn = !SelectAllToggle.isOn;
    }

    private void OnSelectAllToggleChanged(bool isOn)
    {
        foreach (var friendItem in _friendItems)
        {
            // Each row whose state changes raises OnSelect, which recomputes the button.
            friendItem.SetState(isOn);
        }
    }

    private void OnSendClicked()
    {
        // Collects the friends of the checked rows in list order.
        var friendsToSendTo = _friendItems.Where(f => f.IsSelected()).Select(f => f.GetFriendInfo()).ToList();
        _socialInteractionManager.SendGiftToAll(friendsToSendTo);
        OnCloseButtonClicked();
    }

    private void OnAskClicked()
    {
        var friendsToAskFrom = _friendItems.Where(f => f.IsSelected()).Select(f => f.GetFriendInfo()).ToList();
        _socialInteractionManager.SendGiftRequestToAll(friendsToAskFrom);
        OnCloseButtonClicked();
    }

    private void OnCloseButtonClicked()
    {
        PopupManager.Hide<LifeRequestPopup>();
    }
}
