using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Backend;
using com.calnero.managers;
using Core.Client;
using UnityEngine;
using Zenject;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player's saved data, in named sections (e.g. "Common", "Inventory"). Local first:
    /// sections are kept in a file in persistentDataPath (the backup) and sent to the game server
    /// in the background (at once when isImmediate). At start the server's sections are read: newer
    /// ones replace the local ones, unless the local one also changed since the last send; then
    /// DataSelectionFunction lets the player choose (true: keep the device's data). A section that
    /// fails its validation function is neither taken from the server nor sent to it.
    /// </summary>
    public class DataManager : BaseManager<DataManager>
    {
        private class LocalStore
        {
            public string User;
            public Dictionary<string, string> Sections = new Dictionary<string, string>();
            public Dictionary<string, int> Revisions = new Dictionary<string, int>();
            public List<string> Unsent = new List<string>();
        }

        private const string LocalFile = "flux_data.json";
        private const float SendPeriod = 5f;

        /// <summary>
        /// The sections the game saves and their data classes.
        /// </summary>
        private static readonly Dictionary<string, Type> SectionTypes = new Dictionary<string, Type>
        {
            { "Common", typeof(FluxCommonData) },
            { "Inventory", typeof(FluxInventoryData) },
            { "Quests", typeof(FluxQuestsData) },
            { "Unlock", typeof(FluxUnlockData) },
            { "Tutorial", typeof(FluxTutorialData) },
            { "Skin", typeof(FluxSkinData) },
            { "Payment", typeof(FluxPaymentData) },
            { "SpecialOffers", typeof(FluxSpecialOffersData) },
            { "Match3Results", typeof(FluxMatch3ResultsData) },
        };

        /// <summary>
        /// The local data is read (before the server's).
        /// </summary>
        public static Action OnLocalReady;
        public static Action<DataErrorType> OnDataError;
        /// <summary>
        /// Asked with (local sections, server sections, choose) when both changed; choose(true)
        /// keeps the local data, choose(false) takes the server's.
        /// </summary>
        public static Action<Dictionary<string, SerializableData>, Dictionary<string, SerializableData>, Action<bool>> DataSelectionFunction;

        [Inject] private FluxManager _fluxManager;
        [Inject] private LogManager _logManager;

        /// <summary>
        /// Whether the server's data is read at start.
        /// </summary>
        public bool enableLoadData { get; set; } = true;
        /// <summary>
        /// Whether changed sections are sent to the server.
        /// </summary>
        public bool enableSendData { get; set; } = true;
        /// <summary>
        /// Whether the local copy is written to disk.
        /// </summary>
        public bool enableBackUp { get; set; } = true;

        private LocalStore _store;
        private readonly Dictionary<string, SerializableData> _cache = new Dictionary<string, SerializableData>();
        private readonly Dictionary<string, Func<SerializableData, bool>> _validators = new Dictionary<string, Func<SerializableData, bool>>();
        private readonly Dictionary<string, Func<SerializableData, SerializableData, Dictionary<string, object>>> _logExtras =
            new Dictionary<string, Func<SerializableData, SerializableData, Dictionary<string, object>>>();
        private readonly HashSet<string> _waitingForChoice = new HashSet<string>();
        private readonly HashSet<string> _invalidLogged = new HashSet<string>();

        protected override bool IsUseAssetLoader => false;

        /// <summary>
        /// The section under key; a new one when nothing is saved there yet. Changes are kept by
        /// SyncFluxData.
        /// </summary>
        public T GetFluxData<T>(string key) where T : SerializableData
        {
            SerializableData cached;
            if (_cache.TryGetValue(key, out cached) && cached is T)
            {
                return (T)cached;
            }

            string json;
            var data = _store != null && _store.Sections.TryGetValue(key, out json) ? JsonSupport.LoadFromString<T>(json) : null;
            data = data ?? Activator.CreateInstance<T>();
            if (_store == null)
            {
                LogManager.sendLogWarningEvent("Data " + key + " asked for before the data is read", LogPriority.High, nameof(DataManager), nameof(GetFluxData));
                return data;
            }

            _cache[key] = data;
            return data;
        }

        /// <summary>
        /// Keeps data as the section under key: written locally now, sent to the server in the
        /// background or, with isImmediate, now.
        /// </summary>
        public void SyncFluxData(string key, SerializableData data, bool isImmediate = false)
        {
            if (_store == null)
            {
                LogManager.sendLogErrorEvent("Data " + key + " synced before the data is read", LogPriority.High, nameof(DataManager), nameof(SyncFluxData));
                return;
            }

            var common = data as FluxCommonData;
            if (common != null)
            {
                common.LastUpdateTime = GameServer.ToSeconds(DateTime.UtcNow);
                common.LastDevice = SystemInfo.deviceUniqueIdentifier;
            }

            _cache[key] = data;
            _store.Sections[key] = JsonSupport.Serialize(data);
            if (!_store.Unsent.Contains(key))
            {
                _store.Unsent.Add(key);
            }

            WriteLocal();
            if (isImmediate)
            {
                SendUnsent();
            }
        }

        /// <summary>
        /// validator(data) decides whether a section under key may be taken from or sent to the
        /// server.
        /// </summary>
        public void AddValidationFunction(string key, Func<SerializableData, bool> validator)
        {
            _validators[key] = validator;
        }

        /// <summary>
        /// generator(local, server) gives the details logged when the two sections under key
        /// disagree.
        /// </summary>
        public void AddLogExtraFunction(string key, Func<SerializableData, SerializableData, Dictionary<string, object>> generator)
        {
            _logExtras[key] = generator;
        }

        protected override bool CanInitialize()
        {
            return base.CanInitialize() && _fluxManager != null && _fluxManager.IsReady();
        }

        protected override IEnumerator InitializeManager()
        {
            var userId = _fluxManager.GetFluxAppUID();
            _store = JsonSupport.LoadFromPersistent<LocalStore>(LocalFile);
            if (_store == null || _store.User != userId)
            {
                _store = new LocalStore { User = userId };
            }

            OnLocalReady?.Invoke();

            while (enableLoadData)
            {
                try
                {
                    var remote = _fluxManager.client.Send(FluxCoreClients.FluxDataClient, () => GameServer.GetSections(userId));
                    Merge(remote);
                    break;
                }
                catch (ApiException e)
                {
                    // With data on the device the player goes on with it; without, the server is
                    // needed first.
                    if (_store.Sections.Count > 0 || e.ErrorCode != 0)
                    {
                        LogManager.sendLogWarningEvent("Server data not read: " + e.Message, LogPriority.High, nameof(DataManager), nameof(InitializeManager));
                        break;
                    }

                    OnDataError?.Invoke(DataErrorType.ShowConnectionPopup);
                }

                yield return new WaitForSecondsRealtime(SendPeriod);
            }

            SetManagerReady();
            while (true)
            {
                yield return new WaitForSecondsRealtime(SendPeriod);
                SendUnsent();
            }
        }

        private void Merge(Dictionary<string, ServerSection> remote)
        {
            var conflicts = new List<string>();
            foreach (var pair in remote)
            {
                var key = pair.Key;
                int localRevision;
                _store.Revisions.TryGetValue(key, out localRevision);
                if (pair.Value.Revision <= localRevision)
                {
                    continue;
                }

                var remoteData = Read(key, pair.Value.Json);
                if (remoteData != null && !IsValid(key, remoteData))
                {
                    // The device's data replaces what the server holds.
                    LogData(LogConstants.DATA_REMOTE_INVALID, key, remoteData);
                    _store.Revisions[key] = pair.Value.Revision;
                    if (_store.Sections.ContainsKey(key) && !_store.Unsent.Contains(key))
                    {
                        _store.Unsent.Add(key);
                    }

                    continue;
                }

                if (_store.Unsent.Contains(key))
                {
                    conflicts.Add(key);
                    continue;
                }

                Adopt(key, pair.Value);
            }

            WriteLocal();
            if (conflicts.Count > 0)
            {
                AskPlayer(conflicts, remote);
            }
        }

        private void AskPlayer(List<string> conflicts, Dictionary<string, ServerSection> remote)
        {
            foreach (var key in conflicts)
            {
                _waitingForChoice.Add(key);
                LogData(LogConstants.DATA_CONFLICT, key, Read(key, remote[key].Json));
            }

            if (DataSelectionFunction == null)
            {
                Resolve(conflicts, remote, true);
                return;
            }

            var local = new Dictionary<string, SerializableData>();
            var server = new Dictionary<string, SerializableData>();
            foreach (var key in SectionTypes.Keys)
            {
                string json;
                ServerSection section;
                local[key] = Read(key, _store.Sections.TryGetValue(key, out json) ? json : null);
                server[key] = Read(key, remote.TryGetValue(key, out section) ? section.Json : null);
            }

            var answered = false;
            DataSelectionFunction(local, server, keepLocal =>
            {
                if (!answered)
                {
                    answered = true;
                    Resolve(conflicts, remote, keepLocal);
                }
            });
        }

        private void Resolve(List<string> conflicts, Dictionary<string, ServerSection> remote, bool keepLocal)
        {
            foreach (var key in conflicts)
            {
                _waitingForChoice.Remove(key);
                if (keepLocal)
                {
                    _store.Revisions[key] = remote[key].Revision;
                }
            }

            if (!keepLocal)
            {
                // The server's data: every section takes the server's copy (one that passes
                // validation), and a section the server never got is dropped, not only the
                // conflicting ones.
                foreach (var key in _store.Unsent.Where(k => !remote.ContainsKey(k)).ToList())
                {
                    _store.Sections.Remove(key);
                    _store.Revisions.Remove(key);
                    _store.Unsent.Remove(key);
                    _cache.Remove(key);
                }

                foreach (var pair in remote)
                {
                    var data = Read(pair.Key, pair.Value.Json);
                    if (data == null || IsValid(pair.Key, data))
                    {
                        Adopt(pair.Key, pair.Value);
                    }
                }
            }

            WriteLocal();
            if (keepLocal && IsReady())
            {
                SendUnsent();
            }
        }

        private void Adopt(string key, ServerSection section)
        {
            _store.Sections[key] = section.Json;
            _store.Revisions[key] = section.Revision;
            _store.Unsent.Remove(key);
            _cache.Remove(key);
        }

        /// <summary>
        /// Sends the changed sections (not those waiting for the player's choice or failing
        /// validation).
        /// </summary>
        private void SendUnsent()
        {
            var userId = _fluxManager.GetFluxAppUID();
            var sessionId = FluxSessionManager.SessionId;
            if (!enableSendData || sessionId == null || _store.Unsent.Count == 0)
            {
                return;
            }

            foreach (var key in _store.Unsent.ToList())
            {
                if (_waitingForChoice.Contains(key))
                {
                    continue;
                }

                var json = _store.Sections[key];
                var data = Read(key, json);
                if (data != null && !IsValid(key, data))
                {
                    if (_invalidLogged.Add(key))
                    {
                        LogData(LogConstants.DATA_LOCAL_INVALID, key, null);
                    }

                    continue;
                }

                int baseRevision;
                _store.Revisions.TryGetValue(key, out baseRevision);
                try
                {
                    _store.Revisions[key] = _fluxManager.client.Send(FluxCoreClients.FluxDataClient,
                        () => GameServer.PutSection(userId, sessionId, key, json, baseRevision));
                    _store.Unsent.Remove(key);
                }
                catch (ApiException e)
                {
                    if (e.ErrorCode == 401)
                    {
                        FluxSessionManager.ReportReplaced();
                    }
                    else if (e.ErrorCode == 409)
                    {
                        CompareWithServer(userId);
                    }

                    break;
                }
            }

            WriteLocal();
        }

        /// <summary>
        /// Another device saved meanwhile: compare with the server's sections again.
        /// </summary>
        private void CompareWithServer(string userId)
        {
            try
            {
                Merge(_fluxManager.client.Send(FluxCoreClients.FluxDataClient, () => GameServer.GetSections(userId)));
            }
            catch (ApiException e)
            {
                LogManager.sendLogWarningEvent("Server data not read: " + e.Message, LogPriority.High, nameof(DataManager), nameof(CompareWithServer));
            }
        }

        private bool IsValid(string key, SerializableData data)
        {
            Func<SerializableData, bool> validator;
            return !_validators.TryGetValue(key, out validator) || validator(data);
        }

        /// <summary>
        /// The section under key read as its data class (a new one for no JSON); null for a section
        /// the game does not know.
        /// </summary>
        private static SerializableData Read(string key, string json)
        {
            Type type;
            if (!SectionTypes.TryGetValue(key, out type))
            {
                return null;
            }

            var data = string.IsNullOrEmpty(json) ? null : (SerializableData)Newtonsoft.Json.JsonConvert.DeserializeObject(json, type);
            return data ?? (SerializableData)Activator.CreateInstance(type);
        }

        private void LogData(int actionId, string key, SerializableData server)
        {
            string json;
            var local = Read(key, _store.Sections.TryGetValue(key, out json) ? json : null);
            Func<SerializableData, SerializableData, Dictionary<string, object>> generator;
            var extras = _logExtras.TryGetValue(key, out generator) ? generator(local, server) : new Dictionary<string, object>();
            extras["section"] = key;
            LogManager.sendLogWarningEvent(LogManager.GetReasonName(actionId) + " in section " + key, LogPriority.High, nameof(DataManager));
            if (_logManager != null)
            {
                _logManager.logAction(actionId, 0, extras, key, 0, string.Empty, LogPriority.High);
            }
        }

        private void WriteLocal()
        {
            if (enableBackUp)
            {
                JsonSupport.WriteToPersistent(LocalFile, _store);
            }
        }

        protected override void OnApplicationQuit()
        {
            base.OnApplicationQuit();
            if (IsReady())
            {
                SendUnsent();
            }
        }

        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused && IsReady())
            {
                SendUnsent();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnLocalReady = null;
            OnDataError = null;
            DataSelectionFunction = null;
        }
    }
}
