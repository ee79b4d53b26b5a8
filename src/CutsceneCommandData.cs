/*
 * Holds one cutscene step as a serializable record: an id, a command name, the ids of steps it
 * depends on and a string-to-string parameter map. Typed getters parse values out of that map. The
 * plain getters read the value with no presence check. The Optional getters use the default only
 * when the key is absent; stored text that fails to parse still throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class CutsceneCommandData
{
    public int id;
    public string commandName;
    /// <summary>
    /// Ids of other commands in the same cutscene that must be handled first; the manager's
    /// RequirementValidation checks that they can all be met.
    /// </summary>
    public List<int> requirements = new List<int>();
    public StringStringDictionary parameters = new StringStringDictionary();

    public CutsceneCommandData()
    {
    }

    /// <summary>
    /// Copies the command name and every parameter into a fresh dictionary, so later edits to one
    /// object don't reach the other; id is set to -1 and requirements stay the new empty list.
    /// </summary>
    public CutsceneCommandData(CutsceneCommandData from)
    {
        this.id = -1;
        this.commandName = from.commandName;
        parameters = new StringStringDictionary();
        foreach (var parameter in from.parameters)
        {
            this.parameters.Add(parameter.Key,parameter.Value);
        }
    }

    public bool HasParam(string key)
    {
        return parameters.ContainsKey(key);
    }

    public string GetParam(string key)
    {
        return parameters[key];
    }

    public bool GetBoolParam(string key)
    {
        return bool.Parse(parameters[key]);
    }

    public int GetIntParam(string key)
    {
        return int.Parse(parameters[key]);
    }
    
    /// <summary>
    /// Parses with the invariant culture, so "1.5" reads the same whatever the device's decimal
    /// separator is.
    /// </summary>
    public float GetFloatParam(string key)
    {
        return float.Parse(parameters[key], CultureInfo.InvariantCulture);
    }

    public string GetOptionalParam(string key, string defaultValue = "")
    {
        return HasParam(key) ? parameters[key] : defaultValue;
    }    
    
    public bool GetOptionalBoolParam(string key, bool defaultValue = false)
    {
        return HasParam(key) ? bool.Parse(parameters[key]) : defaultValue;
    }

    public int GetOptionalIntParam(string key, int defaultValue = 0)
    {
        return HasParam(key) ? int.Parse(parameters[key]) : defaultValue;
    }
    
    public float GetOptionalFloatParam(string key, float defaultValue = 0)
    {
        return HasParam(key) ? float.Parse(parameters[key], CultureInfo.InvariantCulture) : defaultValue;
    }

    public void AddParam(string key, string value)
    {
        parameters.Add(key, value);
    }

    public void AddParam(string key, object value)
    {
        parameters.Add(key, value.ToString());
    }

    public void RemoveParam(string key)
    {
        parameters.Remove(key);
    }

    public override string ToString()
    {
        // Example: id 4, command Wait, Duration=2 gives "(4) Wait :  k:Duration v:2"; newlines in
        // values are dropped so each entry stays on one log line.
        string log = "(" + id.ToString() + ") " + commandName + " : ";
        foreach (var parameter in parameters)
        {
            log += " k:" + parameter.Key + " v:" + parameter.Value.Replace("\n", string.Empty);
        }

        return log;
    }

    public  List<int> GetRequirementList()
    {
        return requirements;
    }
}
