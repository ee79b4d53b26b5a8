/*
 * Collects log entries as dictionaries in the static Pending list, shared by the static message
 * methods and the instance action and state methods, so entries logged before the manager is ready
 * wait there. Messages also go to the Unity console, and actions also go to each added ILogger,
 * with extras from the extra handler. Send hands a snapshot of Pending to the flux log client and
 * removes only that snapshot. Sending happens every SendPeriod seconds once initialized, at once
 * for High priority or above, and on pause and quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Backend;
using com.calnero.managers;
using Core.Client;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using ILogger = FluxCore.ILogger;

/// <summary>
/// The game's log: app messages (sendLog*Event, also written to the console), actions and states.
/// Every entry goes to the player's log on the game server: from High priority up at once, the rest
/// every few seconds. Actions are also handed to the added loggers.
/// </summary>
public class LogManager : BaseManager<LogManager>
{
    /// <summary>
    /// Seconds of real time between sends, so Time.timeScale does not slow them.
    /// </summary>
    private const float SendPeriod = 5f;

    /// <summary>
    /// Static, so names registered before the manager exists still apply.
    /// </summary>
    private static readonly Dictionary<int, string> ReasonNames = new Dictionary<int, string>();
    /// <summary>
    /// Entries from any source wait here until a Send succeeds; OnDestroy empties it, so entries
    /// not yet sent then are lost.
    /// </summary>
    private static readonly List<Dictionary<string, object>> Pending = new List<Dictionary<string, object>>();
    private static LogExtraHandler _extraHandler;

    [Inject] private FluxManager _fluxManager;

    private readonly List<ILogger> _loggers = new List<ILogger>();

    protected override bool IsUseAssetLoader => false;

    /// <summary>
    /// Below High priority the entry waits for the periodic send.
    /// </summary>
    public static void sendLogEvent(string message, LogPriority priority = default(LogPriority), string className = null, string methodName = null)
    {
        Debug.Log(Format(message, className, methodName));
        Add("log", message, priority, className, methodName);
    }

    public static void sendLogWarningEvent(string message, LogPriority priority = default(LogPriority), string className = null, string methodName = null)
    {
        Debug.LogWarning(Format(message, className, methodName));
        Add("warning", message, priority, className, methodName);
    }

    public static void sendLogErrorEvent(string message, LogPriority priority = default(LogPriority), string className = null, string methodName = null)
    {
        Debug.LogError(Format(message, className, methodName));
        Add("error", message, priority, className, methodName);
    }

    public static void setExtraHandler(LogExtraHandler handler)
    {
        _extraHandler = handler;
    }

    /// <summary>
    /// Registers the framework's action and reason names.
    /// </summary>
    public static void SetFluxLogReasonCodes(Dictionary<string, int> codes)
    {
        AddReasonCodes(codes);
    }

    public static void AddReasonCodes(Dictionary<string, int> codes)
    {
        foreach (var code in codes)
        {
            ReasonNames[code.Value] = code.Key;
        }
    }

    /// <summary>
    /// The registered name of an action or reason id, else the number.
    /// </summary>
    public static string GetReasonName(int id)
    {
        string name;
        return ReasonNames.TryGetValue(id, out name) ? name : id.ToString();
    }

    public void addLogger(ILogger logger)
    {
        logger.Init();
        _loggers.Add(logger);
    }

    public void logAction(int actionId, int itemId = 0, Dictionary<string, object> extras = null, string extra1 = null,
        int value = 0, string description = "", LogPriority priority = default(LogPriority))
    {
        // A copy, so AddExtras never changes the caller's dictionary; null extras give an empty
        // one.
        var extra = extras != null ? new Dictionary<string, object>(extras) : new Dictionary<string, object>();
        _extraHandler?.AddExtras(extra);
        var data = new Dictionary<string, object>
        {
            { "itemId", itemId },
            { "extra", extra },
            { "extra1", extra1 },
            { "value", value },
            { "description", description },
            { "testGroup", _fluxManager != null ? _fluxManager.getTestGroup() : null },
        };

        // A logger that throws is only written to the console; the rest still run and the entry is
        // still queued.
        foreach (var logger in _loggers.ToArray())
        {
            try
            {
                logger.CustomLog(actionId, data);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        var entry = Entry("action", GetReasonName(actionId), priority);
        entry["id"] = actionId;
        // Plain makes a snapshot, so later changes to objects in extras do not alter the queued
        // entry.
        entry["data"] = Plain(data);
        Enqueue(entry, priority);
    }

    public void logState(int stateId)
    {
        // States are always Normal, so they wait for the next periodic send.
        var entry = Entry("state", GetReasonName(stateId), LogPriority.NORMAL);
        entry["id"] = stateId;
        Enqueue(entry, LogPriority.NORMAL);
    }

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _fluxManager != null && _fluxManager.IsReady();
    }

    /// <summary>
    /// Marked ready first so Enqueue may send at once; the first send is immediate, then one every
    /// SendPeriod while the coroutine runs.
    /// </summary>
    protected override IEnumerator InitializeManager()
    {
        SetManagerReady();
        while (true)
        {
            Send();
            yield return new WaitForSecondsRealtime(SendPeriod);
        }
    }

    /// <summary>
    /// Flushes on quit and pause, as the periodic send may not run again.
    /// </summary>
    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        Send();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Pending.Clear();
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            Send();
        }
    }

    private static void Add(string type, string message, LogPriority priority, string className, string methodName)
    {
        var entry = Entry(type, message, priority);
        entry["class"] = className;
        entry["method"] = methodName;
        Enqueue(entry, priority);
    }

    private static Dictionary<string, object> Entry(string type, string name, LogPriority priority)
    {
        return new Dictionary<string, object>
        {
            { "type", type },
            { "name", name },
            { "priority", priority.ToString() },
            { "time", DateTime.UtcNow.ToString("o") },
        };
    }

    /// <summary>
    /// The entry is queued even with no manager; a High one sends everything pending, not only
    /// itself.
    /// </summary>
    private static void Enqueue(Dictionary<string, object> entry, LogPriority priority)
    {
        Pending.Add(entry);
        if (priority >= LogPriority.High)
        {
            // Only a ready manager sends; otherwise the entry waits for the periodic send.
            var manager = ExistingInstance;
            if (manager != null && manager.IsReady())
            {
                manager.Send();
            }
        }
    }

    /// <summary>
    /// Sends the waiting entries to the player's server log; they wait for the next try while it is
    /// not reached.
    /// </summary>
    private void Send()
    {
        // With no user id, nothing pending or the connection lost, entries stay queued.
        var userId = _fluxManager != null ? _fluxManager.GetFluxAppUID() : null;
        if (Pending.Count == 0 || userId == null || ServerStatusHandler.IsConnectionLost)
        {
            return;
        }

        // Entries added during the send lie past entries.Length and are kept by the RemoveRange
        // below.
        var entries = Pending.ToArray();
        try
        {
            _fluxManager.client.Send(FluxCoreClients.FluxLogClient, () =>
            {
                foreach (var entry in entries)
                {
                    GameServer.AppendLog(userId, JsonConvert.SerializeObject(entry));
                }
            });
            // Reached only when client.Send returned; on ApiException every entry stays for the
            // next try.
            Pending.RemoveRange(0, entries.Length);
        }
        catch (ApiException)
        {
            // Kept for the next send.
        }
    }

    /// <summary>
    /// A snapshot of a logged value made of plain values only (numbers, text, lists, dictionaries);
    /// anything else as its text.
    /// </summary>
    private static object Plain(object value)
    {
        // Enums and decimals are kept as they are, like primitives.
        if (value == null || value is string || value.GetType().IsPrimitive || value is Enum || value is decimal)
        {
            return value;
        }

        // Checked before IEnumerable since dictionaries are enumerable too; keys become text, so
        // key 5 becomes "5", and keys with the same text keep the last value.
        var dictionary = value as IDictionary;
        if (dictionary != null)
        {
            var plain = new Dictionary<string, object>();
            foreach (DictionaryEntry item in dictionary)
            {
                plain[item.Key.ToString()] = Plain(item.Value);
            }

            return plain;
        }

        var list = value as IEnumerable;
        if (list != null)
        {
            var plain = new List<object>();
            foreach (var item in list)
            {
                plain.Add(Plain(item));
            }

            return plain;
        }

        return value.ToString();
    }

    private static string Format(string message, string className, string methodName)
    {
        // ("hi", "Shop", "Buy") gives "[Shop.Buy] hi", a null methodName gives "[Shop] hi", and a
        // null className gives "hi" whatever methodName is.
        return className == null ? message : "[" + className + (methodName == null ? "" : "." + methodName) + "] " + message;
    }
}
