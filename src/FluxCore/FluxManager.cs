using System;
using System.Collections;
using System.Collections.Generic;
using Backend;
using com.calnero.managers;
using Core.Client;
using UnityEngine;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// The player's identity on the game server. Activation finds the user id (kept in PlayerPrefs
    /// "FluxAppUserID"; a new user is created on the first start), starts the session and reads the
    /// user's test group and the game settings. With a known id it also activates while the server
    /// cannot be reached.
    /// </summary>
    public class FluxManager : BaseManager<FluxManager>
    {
        private const string AppUidKey = "FluxAppUserID";

        [Inject] private ConnectionManager _connectionManager;

        /// <summary>
        /// Called with the server's id for this device when it differs from the local one.
        /// </summary>
        public Action<string> OnFluxAppuidConflict;

        /// <summary>
        /// The server this client talks to; the local stand-in is MOCK.
        /// </summary>
        public DevelopmentPlatform developmentPlatform = DevelopmentPlatform.MOCK;

        public FluxCoreClient client { get; } = new FluxCoreClient();

        public bool BrandNewUser { get; private set; }

        private string _appUid;
        private ServerUser _user;
        private Dictionary<string, string> _settings = new Dictionary<string, string>();

        protected override bool IsUseAssetLoader => false;

        /// <summary>
        /// Makes id the player's id: stored locally and bound to this device on the server (applies
        /// from the next start).
        /// </summary>
        public static void ChangeFluxUniqueIdentifier(string id)
        {
            PlayerPrefs.SetString(AppUidKey, id);
            PlayerPrefs.Save();
            var manager = ExistingInstance;
            try
            {
                (manager != null ? manager.client : new FluxCoreClient()).Send(FluxCoreClients.FluxUserClient,
                    () => GameServer.BindDevice(SystemInfo.deviceUniqueIdentifier, id));
            }
            catch (ApiException e)
            {
                LogManager.sendLogErrorEvent("Cannot bind the device to " + id + ": " + e.Message, LogPriority.High, nameof(FluxManager), nameof(ChangeFluxUniqueIdentifier));
            }
        }

        protected override IEnumerator InitializeManager()
        {
            // The server answers on a later frame, after the objects made with this one have
            // started.
            yield return null;
            while (!TryActivate())
            {
                _connectionManager.NotifyInitConnectionFail();
                yield return new WaitForSecondsRealtime(_connectionManager.ConnectionCheckPeriod);
            }

            SetManagerReady();
        }

        private bool TryActivate()
        {
            var deviceId = SystemInfo.deviceUniqueIdentifier;
            var localUid = HasLocalAPPUID() ? GetLocalAPPUID() : null;
            try
            {
                var onlineUid = client.Send(FluxCoreClients.FluxUserClient, () => GameServer.FindDeviceUser(deviceId));
                if (localUid == null && onlineUid == null)
                {
                    _user = client.Send(FluxCoreClients.FluxUserClient, () => GameServer.CreateUser());
                    BrandNewUser = true;
                    LogManager.sendLogEvent("New user " + _user.Id, LogPriority.High, nameof(FluxManager), nameof(TryActivate));
                }
                else
                {
                    var uid = localUid ?? onlineUid;
                    // A locally known id the server does not hold is given back to the player.
                    _user = client.Send(FluxCoreClients.FluxUserClient, () => GameServer.GetUser(uid) ?? GameServer.CreateUser(uid));
                }

                _appUid = _user.Id;
                if (onlineUid == null)
                {
                    client.Send(FluxCoreClients.FluxUserClient, () => GameServer.BindDevice(deviceId, _appUid));
                }

                PlayerPrefs.SetString(AppUidKey, _appUid);
                PlayerPrefs.Save();
                FluxSessionManager.StartSession(client, _appUid);
                _settings = client.Send(FluxCoreClients.FluxUserClient, () => GameServer.GetSettings());

                if (localUid != null && onlineUid != null && localUid != onlineUid)
                {
                    OnFluxAppuidConflict?.Invoke(onlineUid);
                }

                return true;
            }
            catch (ApiException e)
            {
                LogManager.sendLogWarningEvent("Server not reached at start: " + e.Message, LogPriority.High, nameof(FluxManager), nameof(TryActivate));
                if (localUid == null)
                {
                    return false;
                }

                // Known player: play on the local id; the session starts when the server answers
                // again.
                _appUid = localUid;
                FluxSessionManager.EndSession();
                return true;
            }
        }

        /// <summary>
        /// Called while the server answers: starts the session if activation had to go without the
        /// server, else checks that no later session of this user replaced ours.
        /// </summary>
        public void CheckSession()
        {
            if (!IsReady())
            {
                return;
            }

            if (FluxSessionManager.SessionId == null)
            {
                _user = client.Send(FluxCoreClients.FluxUserClient, () => GameServer.GetUser(_appUid) ?? GameServer.CreateUser(_appUid));
                FluxSessionManager.StartSession(client, _appUid);
                _settings = client.Send(FluxCoreClients.FluxUserClient, () => GameServer.GetSettings());
            }
            else
            {
                FluxSessionManager.CheckSession(client, _appUid);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FluxSessionManager.EndSession();
        }

        public string GetFluxAppUID()
        {
            return _appUid;
        }

        public bool HasLocalAPPUID()
        {
            return PlayerPrefs.HasKey(AppUidKey) && !string.IsNullOrEmpty(PlayerPrefs.GetString(AppUidKey));
        }

        public string GetLocalAPPUID()
        {
            return PlayerPrefs.GetString(AppUidKey);
        }

        /// <summary>
        /// The server's value of a game setting, read at activation; defaultValue when the server
        /// has none.
        /// </summary>
        public string getSettings(string key, string defaultValue)
        {
            string value;
            return _settings.TryGetValue(key, out value) && value != null ? value : defaultValue;
        }

        /// <summary>
        /// The player's A/B test group ("A".."D"); "A" until the server has told it.
        /// </summary>
        public string getTestGroup()
        {
            return _user != null && !string.IsNullOrEmpty(_user.TestGroup) ? _user.TestGroup : "A";
        }

        public bool IsStaff()
        {
            return _user != null && _user.Staff;
        }

        public Version getVersion()
        {
            return new Version(Application.version);
        }
    }
}
