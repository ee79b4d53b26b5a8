/*
 * Provides named configuration values loaded from a ScriptableObject asset. After Unity
 * deserializes the asset, the collection indexes its entries by name. The manager's typed getters
 * fetch the string and parse it. A missing key yields the caller's default, and a value that fails
 * to parse is logged and also replaced by the default. Every getter reads the loaded collection,
 * so it needs initialization to have finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using com.calnero.managers;
using FluxCore;

[Serializable]
public class GameConfigurationEntity
{
    public string name;
    public string value;
    public int id;
    public string description;
}

public class GameConfigurationCollection : ScriptableObject,ISerializationCallbackReceiver
{
    public List<GameConfigurationEntity> Settings = new List<GameConfigurationEntity>();
    /// <summary>
    /// This dictionary is private and not serialized; it is rebuilt from Settings whenever the
    /// asset is deserialized.
    /// </summary>
    private Dictionary<string, string> SettingsDic = new Dictionary<string, string>();

    public void OnAfterDeserialize()
    {
        foreach (var eachSetting in Settings)
        {
            // When two entries share a name, the later one wins.
            SettingsDic[eachSetting.name] = eachSetting.value;
        }
    }

    public void OnBeforeSerialize() { }

    public string GetConfiguration(string key)
    {
        // A missing key returns null, which GetStringConfiguration turns into the caller's
        // default.
        return SettingsDic.ContainsKey(key) ? SettingsDic[key] : null;
    }
}

public class GameConfigurationManager : BaseManager<GameConfigurationManager>
{
    private const string GameConfigurationCollectionPath = "Settings";

    private GameConfigurationCollection _gameConfigurationCollection;

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<GameConfigurationCollection>(GameConfigurationCollectionPath,
            collection => _gameConfigurationCollection = collection);

        yield return new WaitWhile(IsWaitingAnyAsset);
        SetManagerReady();
    }

    public int GetIntConfiguration(string name, int defaultValue = 0)
    {
        // The default goes in as a string, so a missing key parses back to it: default 13000
        // becomes "13000" and then 13000. A stored "abc" fails to parse, is logged, and the
        // default is returned.
        var stringValue = GetStringConfiguration(name, defaultValue.ToString());

        int intValue;

        if (int.TryParse(stringValue, out intValue))
        {
            return intValue;
        }

        LogManager.sendLogErrorEvent("GameConfigurationEntity parse error: " + name, LogPriority.Error, "GameConfigurationManager", "GetIntConfiguration");

        return defaultValue;
    }
    
    public float GetFloatConfiguration(string name, float defaultValue = 0)
    {
        // float.ToString and float.TryParse both use the invariant culture, so values use a '.'
        // decimal separator regardless of the device culture.
        var stringValue = GetStringConfiguration(name, defaultValue.ToString(CultureInfo.InvariantCulture));

        float floatValue;

        // AllowThousands with the invariant culture accepts a comma group separator, so "1,000.5"
        // reads as 1000.5.
        if (float.TryParse(stringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out floatValue))
        {
            return floatValue;
        }

        LogManager.sendLogErrorEvent("GameConfigurationEntity parse error: " + name, LogPriority.Error, "GameConfigurationManager", "GetFloatConfiguration");
        return defaultValue;
    }

    public string GetStringConfiguration(string name, string defaultValue = null)
    {
        // Requires InitializeManager to have set the collection first.
        var strValue = _gameConfigurationCollection.GetConfiguration(name);

        return (strValue == null) ? defaultValue : strValue;
    }

    public bool GetBoolConfiguration(string name, bool defaultValue = false)
    {
        var stringValue = GetStringConfiguration(name, defaultValue.ToString());

        bool boolValue;
        // bool.TryParse ignores case and surrounding spaces, so "true", "True" and " TRUE " all
        // parse, while "1" or "yes" fall back to the default.
        if(bool.TryParse(stringValue, out boolValue))
        {
            return boolValue;
        }

        LogManager.sendLogErrorEvent("GameConfigurationEntity parse error: " + name, LogPriority.Error, "GameConfigurationManager", "GetBoolConfiguration");
        return defaultValue;
    }

    public List<T> GetListConfiguration<T>(string name,List<T> defaultValue=null)
    {
        // The default is serialized so that missing and present keys both pass through the same
        // JSON parse. A malformed stored value is neither caught nor logged here.
        var stringValue = GetStringConfiguration(name,JsonSupport.Serialize(defaultValue));
        return JsonSupport.LoadFromString<List<T>>(stringValue);
    }
}
