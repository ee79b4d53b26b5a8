using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Backend;
using com.calnero.managers;
using Core.Client;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.ScriptableObjects;
using FluxCore.Social;
using FluxCore.Social.Facebook;
using Newtonsoft.Json;
using SignIn;
using UnityEngine;
using Zenject;

/// <summary>
/// The social vendors the server's "{VendorType}Enabled" settings allow, and their links to
/// players: each player is linked to at most one account per vendor, kept in the player's server
/// data as "vendor.{VendorType}" (empty once the account moved to another player). Login links the
/// signed-in account through the added VendorController's handler; at start, a controller with
/// autoConnect logs the linked accounts in again.
/// </summary>
public class SocialApiManager : BaseManager<SocialApiManager>
{
    private const string BannedKey = "banned";

    [Inject] private FluxManager _fluxManager;
    [Inject] private DataManager _dataManager;

    private readonly Dictionary<VendorType, SocialApi> _apis = new Dictionary<VendorType, SocialApi>();

    /// <summary>
    /// Whether an account that is new to the server may start a new player when this one is linked
    /// to another account.
    /// </summary>
    public bool AllowCreate { get; set; } = true;

    public VendorController Controller { get; private set; }

    protected override bool IsUseAssetLoader => false;

    public void AddDelegate(VendorController controller)
    {
        Controller = controller;
        if (IsReady() && controller.AutoConnect)
        {
            ReconnectAll();
        }
    }

    /// <summary>
    /// The vendor's api, or null when the vendor is disabled. Facebook and FacebookGame share
    /// Facebook's game login.
    /// </summary>
    public SocialApi getSocialApi(VendorType vendor)
    {
        SocialApi api;
        return _apis.TryGetValue(vendor, out api) ? api : null;
    }

    /// <summary>
    /// Every api once (aliases left out).
    /// </summary>
    public IEnumerable<SocialApi> Apis => _apis.Values.Distinct();

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _fluxManager != null && _fluxManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        var facebook = new FacebookApi();
        if (bool.Parse(_fluxManager.getSettings(facebook.VendorType + "Enabled", bool.TrueString)))
        {
            _apis[VendorType.Facebook] = facebook;
            _apis[VendorType.FacebookGame] = facebook;
            facebook.Init();
        }

        if (Controller != null && Controller.AutoConnect)
        {
            ReconnectAll();
        }

        SetManagerReady();
        yield break;
    }

    private void ReconnectAll()
    {
        foreach (var api in Apis.ToList())
        {
            Reconnect(api.VendorType);
        }
    }

    /// <summary>
    /// Without a dialog: the account linked to the player is active again if the device is still
    /// signed in to it; otherwise the player is asked to reconnect.
    /// </summary>
    private void Reconnect(VendorType vendor)
    {
        var api = getSocialApi(vendor);
        if (api == null || api.IsActive)
        {
            return;
        }

        try
        {
            var linked = GetLink(_fluxManager.GetFluxAppUID(), api.VendorType);
            if (string.IsNullOrEmpty(linked))
            {
                return;
            }

            var account = api.SignIn(false);
            if (account != null && account.Id == linked)
            {
                api.Activate(account);
                api.OnLoginSuccess?.Invoke();
            }
            else
            {
                api.isReconnectNeeded = true;
            }
        }
        catch (ApiException e)
        {
            LogManager.sendLogWarningEvent("Vendor links not read: " + e.Message, LogPriority.High, nameof(SocialApiManager), nameof(Reconnect));
        }
    }

    /// <summary>
    /// Signs in to the vendor (force: even while connected) and links the account; handler shows
    /// each step.
    /// </summary>
    public void Login(VendorType vendor, bool force, IVendorHandler handler)
    {
        StartCoroutine(LoginRoutine(vendor, force, handler));
    }

    private IEnumerator LoginRoutine(VendorType vendor, bool force, IVendorHandler handler)
    {
        handler.startLoading(vendor);
        // The vendor's sign-in answers on a later frame.
        yield return null;

        var api = getSocialApi(vendor);
        if (api == null || !api.IsReady)
        {
            handler.ShowInfo(ConnectionResult.Fail);
            yield break;
        }

        if (api.IsActive && !force)
        {
            handler.ShowInfo(ConnectionResult.LoginSuccess);
            yield break;
        }

        var account = api.SignIn(true);
        if (account == null)
        {
            handler.ShowInfo(ConnectionResult.Fail);
            yield break;
        }

        Run(api, handler, () => Link(api, account, handler));
    }

    /// <summary>
    /// Links account to the player, or asks the player what to do when it belongs to another one.
    /// </summary>
    private void Link(SocialApi api, SignInAccount account, IVendorHandler handler)
    {
        var vendor = api.VendorType;
        var self = _fluxManager.GetFluxAppUID();
        var owner = FindLinkedUser(vendor, account.Id);
        var selfLink = GetLink(self, vendor);
        if (IsBanned(owner ?? self))
        {
            api.LogOut();
            handler.ShowInfo(ConnectionResult.Banned);
        }
        else if (owner == self)
        {
            Connected(api, account, handler, ConnectionResult.LoginSuccess);
        }
        else if (owner == null && string.IsNullOrEmpty(selfLink))
        {
            SetLink(self, vendor, account.Id);
            // Only an account never linked before, to a player never linked to this vendor, earns
            // the reward.
            if (selfLink == null)
            {
                handler.giveReward(vendor);
            }

            Connected(api, account, handler, ConnectionResult.Success);
        }
        else if (owner == null)
        {
            // The player has another account of this vendor: the new account needs a player of its
            // own.
            if (!AllowCreate)
            {
                api.LogOut();
                handler.ShowInfo(ConnectionResult.CannotCreate);
                return;
            }

            var user = Send(() => GameServer.CreateUser());
            SetLink(user.Id, vendor, account.Id);
            Switch(handler, user.Id);
        }
        else
        {
            handler.endLoading();
            handler.ShowSelectionPopUp(vendor, LocalData(), RemoteData(owner),
                string.IsNullOrEmpty(selfLink) ? SelectionPopUpTypes.VendorConnect : SelectionPopUpTypes.MultipleVendorConnectOrSwitch,
                keepDevice => Run(api, handler, () =>
                {
                    if (keepDevice)
                    {
                        SetLink(owner, vendor, "");
                        SetLink(self, vendor, account.Id);
                        Connected(api, account, handler, ConnectionResult.Success);
                    }
                    else
                    {
                        Switch(handler, owner);
                    }
                }),
                () =>
                {
                    api.LogOut();
                    handler.ShowInfo(ConnectionResult.LogOut);
                });
        }
    }

    /// <summary>
    /// Runs a step that talks to the server; a failed call ends the login.
    /// </summary>
    private void Run(SocialApi api, IVendorHandler handler, Action step)
    {
        try
        {
            step();
        }
        catch (ApiException e)
        {
            LogManager.sendLogWarningEvent("Vendor login failed: " + e.Message, LogPriority.High, nameof(SocialApiManager), nameof(Login));
            api.LogOut();
            handler.ShowInfo(ConnectionResult.Fail);
        }
    }

    private void Connected(SocialApi api, SignInAccount account, IVendorHandler handler, ConnectionResult result)
    {
        api.Activate(account);
        handler.ShowInfo(result, () => api.OnLoginSuccess?.Invoke());
    }

    /// <summary>
    /// The game goes on as another player (after a restart).
    /// </summary>
    private void Switch(IVendorHandler handler, string userId)
    {
        handler.endLoading();
        handler.cleanUpClient(_fluxManager.client);
        handler.reload(userId);
    }

    /// <summary>
    /// The players linked to an account of vendor, with their account ids.
    /// </summary>
    public Dictionary<string, string> GetLinkedUsers(VendorType vendor)
    {
        var links = new Dictionary<string, string>();
        foreach (var userId in Send(() => GameServer.GetUserIds()))
        {
            var account = GetLink(userId, vendor);
            if (!string.IsNullOrEmpty(account))
            {
                links[userId] = account;
            }
        }

        return links;
    }

    private string FindLinkedUser(VendorType vendor, string accountId)
    {
        return GetLinkedUsers(vendor).Where(l => l.Value == accountId).Select(l => l.Key).FirstOrDefault();
    }

    /// <summary>
    /// The player's account of vendor: null if never linked, "" if the account moved away.
    /// </summary>
    private string GetLink(string userId, VendorType vendor)
    {
        return Send(() => GameServer.GetTmpData(userId, "vendor." + vendor));
    }

    private void SetLink(string userId, VendorType vendor, string accountId)
    {
        Send(() => GameServer.SetTmpData(userId, "vendor." + vendor, accountId));
    }

    private bool IsBanned(string userId)
    {
        return Send(() => GameServer.GetTmpData(userId, BannedKey)) == bool.TrueString;
    }

    private Dictionary<string, SerializableData> LocalData()
    {
        return Summary(_dataManager.GetFluxData<FluxCommonData>("Common"), _dataManager.GetFluxData<FluxInventoryData>("Inventory"));
    }

    private Dictionary<string, SerializableData> RemoteData(string userId)
    {
        var sections = Send(() => GameServer.GetSections(userId));
        return Summary(ReadSection<FluxCommonData>(sections, "Common"), ReadSection<FluxInventoryData>(sections, "Inventory"));
    }

    /// <summary>
    /// What the choice shows of a player's progress: "Common" and the coins of "Inventory" (0 when
    /// none are saved).
    /// </summary>
    private static Dictionary<string, SerializableData> Summary(FluxCommonData common, FluxInventoryData inventory)
    {
        var coins = new FluxInventoryData();
        int gold;
        var goldKey = ((int)FluxCore.Constants.FluxMonetize.Gold).ToString();
        coins.Score[goldKey] = inventory.Score.TryGetValue(goldKey, out gold) ? gold : 0;
        return new Dictionary<string, SerializableData> { { "Common", common }, { "Inventory", coins } };
    }

    public static T ReadSection<T>(Dictionary<string, ServerSection> sections, string key) where T : SerializableData, new()
    {
        ServerSection section;
        return (sections.TryGetValue(key, out section) ? JsonConvert.DeserializeObject<T>(section.Json) : null) ?? new T();
    }

    private T Send<T>(Func<T> request)
    {
        return _fluxManager.client.Send(FluxCoreClients.FluxSocialClient, request);
    }

    private void Send(Action request)
    {
        _fluxManager.client.Send(FluxCoreClients.FluxSocialClient, request);
    }
}
