/*
 * Forwards app events to Fabric Crashlytics as breadcrumbs and key values, and on the production
 * platform to Fabric Answers. The constructor subscribes to scene changes, Unity log messages and
 * connection callbacks, each of which writes a log line or sets a key. Init must run before
 * CustomLog, because it builds the id-to-name table that CustomLog reads. CustomLog and PaymentLog
 * both refill one shared attribute dictionary through UpdateAttributes, which keeps only
 * whitelisted keys, and then hand that dictionary to Answers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FluxCore;
using UnityEngine.SceneManagement;

public class CrashlyticsWrapper : ILogger, IConnectionSubscriber, IBaseConnectionSubscriber, ISubscriber
{
    private FluxManager _fluxManager;
    private ConnectionManager _connectionManager;
    private Dictionary<int, string> _logReasons;
    /// <summary>
    /// Only these action ids reach Answers from CustomLog; every other id still goes to the
    /// Crashlytics log.
    /// </summary>
    private List<int> _loggedActions = new List<int> {100019,
                                                      100001,
                                                      100002,
                                                      100003};
    /// <summary>
    /// Top-level keys copied from the caller's data into the Answers attributes.
    /// </summary>
    private List<string> _loggedAttributes = new List<string> { "itemId", "testGroup" };
    /// <summary>
    /// Keys copied from the nested "extra" dictionary when the data has one.
    /// </summary>
    private List<string> _loggedExtraAttributes = new List<string> { "levelVersionCode",
                                                                     "appLang",
                                                                     "level",
                                                                     "coin",
                                                                     "star",
                                                                     "tryNumber",
                                                                     "movesLeft",
                                                                     "anyBoostersUsed",
                                                                     "extraMovesUsed" };

    public CrashlyticsWrapper(FluxManager fluxManager, ConnectionManager connectionManager)
    {
        _fluxManager = fluxManager;
        _connectionManager = connectionManager;

        Subscribe();
    }
    ~CrashlyticsWrapper()
    {
        CancelSubscription();
    }


    /// <summary>
    /// Merges three sources into one id-to-name map: flux reason codes, torreren reason codes, then
    /// the fields of LogConstants named by field name. An id met a second time, from any source,
    /// has its name replaced by "UNDEFINED"; if two entries both map to 5, _logReasons[5] ends as
    /// "UNDEFINED". Each call rebuilds the map from scratch.
    /// </summary>
    public void Init()
    {
        _logReasons = new Dictionary<int, string>();
        foreach (var fluxReason in LogCommonCodes.FluxReasonCodes)
        {
            if (_logReasons.ContainsKey(fluxReason.Value))
            {
                _logReasons[fluxReason.Value] = "UNDEFINED";
            }
            else
            {
                _logReasons.Add(fluxReason.Value, fluxReason.Key.ToString());
            }
        }
        foreach (var torrerenReason in LogCommonCodes.TorrerenReasonCodes)
        {
            if (_logReasons.ContainsKey(torrerenReason.Value))
            {
                _logReasons[torrerenReason.Value] = "UNDEFINED";
            }
            else
            {
                _logReasons.Add(torrerenReason.Value, torrerenReason.Key.ToString());
            }
        }
        Type logType = typeof(LogConstants);
        var fields = new List<FieldInfo>(logType.GetFields());
        foreach (var field in fields)
        {
            // Each field is read with a null target and converted to int; a value that cannot be
            // converted throws here.
            int actionId = Convert.ToInt32(field.GetValue(null));
            string reason = field.Name;
            if (_logReasons.ContainsKey(actionId))
            {
                _logReasons[actionId] = "UNDEFINED";
            }
            else
            {
                _logReasons.Add(actionId, reason);
            }
        }
    }

    private void SceneManagerOnActiveSceneChanged(Scene oldScene, Scene newScene)
    {
        SetKeyValue("Scene", newScene.name);
    }


    /// <summary>
    /// Scratch fields that every CustomLog call overwrites before reading, so no value carries over
    /// from the previous call.
    /// </summary>
    private string _tmpReason;
    private object _tmpReasonItemId;
    public void CustomDevLog(Core.Model.DevLogEntry logEntry, bool isDebugModeEnabled)
    {
        // Dev log entries are written to Crashlytics only when debug mode is off.
        if (!isDebugModeEnabled)
        {
            Log(FluxUtils.stringArrayToString(new string[]{"DevLog | [",
                                                           logEntry.level,
                                                           "] [",
                                                           logEntry.file,
                                                           "] ",
                                                           logEntry.message}));
        }
    }

    public void PaymentLog(string transactionId, string productID, double price, string currencyCode,
                           Dictionary<string, object> data
                           = null)
    {
        // Purchases are reported only on the production platform; attributes are filtered first
        // and the price is converted from double to decimal.
        if (IsRealApp())
        {
            UpdateAttributes(data);
            Fabric.Answers.Answers.LogPurchase((decimal)price, currencyCode, IsRealUser(), null, null, productID, _tmpAttributes);
        }
    }

    private readonly Dictionary<string, object> _tmpAttributes = new Dictionary<string, object>();
    public void CustomLog(int actionId,
                          Dictionary<string, object> data
                          = null)
    {
        // An id missing from the map is logged as its number, so id 7 logs as "7"; if Init has not
        // run, the map is null and this throws NullReferenceException.
        if (!_logReasons.TryGetValue(actionId, out _tmpReason))
        {
            _tmpReason = actionId.ToString();
        }
        // itemId is included when the data has it; otherwise a null takes its slot in the log
        // line.
        if (data == null || !data.TryGetValue("itemId", out _tmpReasonItemId))
        {
            _tmpReasonItemId = null;
        }
        Log(FluxUtils.stringArrayToString(new object[] {"Action | ",
                                                       _tmpReason,
                                                       " -> ",
                                                       _tmpReasonItemId}));
        // Every action is logged to Crashlytics above, but only whitelisted ids from non-staff
        // users on production go to Answers.
        if (IsRealAppAndUser() && _loggedActions.Contains(actionId))
        {
            UpdateAttributes(data);
            Fabric.Answers.Answers.LogCustom(_tmpReason, _tmpAttributes);
        }
    }

    /// <summary>
    /// Clearing first keeps keys from the previous call out of this report; with null or empty
    /// input Answers gets an empty attribute set. Add never meets a duplicate key because the two
    /// whitelists share no names.
    /// </summary>
    private void UpdateAttributes(Dictionary<string, object> attributes)
    {
        _tmpAttributes.Clear();
        if (attributes == null || attributes.Count == 0)
        {
            return;
        }

        foreach (var attribute in _loggedAttributes)
        {
            if (attributes.ContainsKey(attribute))
            {
                _tmpAttributes.Add(attribute, attributes[attribute]);
            }
        }

        if (attributes.ContainsKey("extra"))
        {
            // A value under "extra" of any other type becomes null through the as cast and is
            // ignored.
            var extraAttributes = attributes["extra"] as Dictionary<string, object>;
            if (extraAttributes != null)
            {
                foreach (var extraAttribute in _loggedExtraAttributes)
                {
                    if (extraAttributes.ContainsKey(extraAttribute))
                    {
                        _tmpAttributes.Add(extraAttribute, extraAttributes[extraAttribute]);
                    }
                }
            }
        }
    }
    private bool IsRealApp()
    {
        return _fluxManager.developmentPlatform == DevelopmentPlatform.Prod;
    }
    private bool IsRealUser()
    {
        return !_fluxManager.IsStaff();
    }
    private bool IsRealAppAndUser()
    {
        return IsRealApp() && IsRealUser();
    }

    private void Log(string log)
    {
        Fabric.Crashlytics.Crashlytics.Log(log);
    }

    private void SetKeyValue(string key, string value)
    {
        Fabric.Crashlytics.Crashlytics.SetKeyValue(key, value);
    }

    private void ApplicationOnLogMessageReceived(string logString, string stackTrace, UnityEngine.LogType type)
    {
        // Exceptions are not logged here; every other log type, including errors and warnings,
        // becomes a breadcrumb.
        if (type != UnityEngine.LogType.Exception)
        {
            Log(FluxUtils.stringArrayToString(new string[] { "AppLog | [", type.ToString(), "] ", logString }));
        }
    }

    public void Subscribe()
    {
        SceneManager.activeSceneChanged += SceneManagerOnActiveSceneChanged;
        UnityEngine.Application.logMessageReceived += ApplicationOnLogMessageReceived;
        _connectionManager.AddDelegate(this, 0f);
    }

    public void CancelSubscription()
    {
        SceneManager.activeSceneChanged -= SceneManagerOnActiveSceneChanged;
        UnityEngine.Application.logMessageReceived -= ApplicationOnLogMessageReceived;
        if (_connectionManager != null)
        {
            _connectionManager.RemoveDelegate(this);
        }
    }

    /// <summary>
    /// Each connection callback overwrites one key, so a crash report shows only the most recent
    /// Network and FluxNetwork states.
    /// </summary>
    public void OnConnectionLoss()
    {
        SetKeyValue("Network", "ConnectionLoss");
    }

    public void OnConnectToLocal()
    {
        SetKeyValue("Network", "ConnectToLocal");
    }

    public void OnConnectToMobil()
    {
        SetKeyValue("Network", "ConnectToMobil");
    }

    public void LateConnectionLoss()
    {
        SetKeyValue("Network", "LateConnectionLoss");
    }

    public void OnFluxConnectionLoss()
    {
        SetKeyValue("FluxNetwork", "ConnectionLoss");
    }
    public void OnFluxConnectionRestored()
    {
        SetKeyValue("FluxNetwork", "ConnectionRestored");
    }

    public void OnFluxInitConnectionFail()
    {
        SetKeyValue("FluxNetwork", "InitConnectionFail");
    }
    public void OnTokenExpire()
    {
        SetKeyValue("FluxNetwork", "TokenExpire");
    }
    public void OnBannedUser()
    {
        SetKeyValue("FluxNetwork", "BannedUser");
    }
    public void OnUnknownError()
    {
        SetKeyValue("FluxNetwork", "UnknownError");
    }
}
