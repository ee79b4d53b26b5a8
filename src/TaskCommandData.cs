/*
 * Parameter bag for one task command. Key-value pairs live in paramDict, created lazily by
 * AddParam, and UpdateData copies them into the separate parameters dictionary while recording the
 * command type's name.
 */
using System;
using System.Collections.Generic;

public class TaskCommandData
{
    public int id;

    public List<int> requirements = new List<int>();

    public string commandName;

    public Type commandType;

    public Dictionary<string, string> parameters = new Dictionary<string, string>();

    public Dictionary<string, string> paramDict;
    
    /// <summary>
    /// Returns null when no parameter has ever been added; a key that is absent from an existing
    /// dictionary throws KeyNotFoundException.
    /// </summary>
    public string GetParam(string key)
    {
        if (paramDict == null)
            return null;

        return paramDict[key];
    }

    public bool HasParam(string key)
    {
        if (paramDict == null)
            return false;

        return paramDict.ContainsKey(key);
    }

    /// <summary>
    /// Dictionary.Add throws on a key that parameters already holds, so each key can be copied in
    /// only once.
    /// </summary>
    internal void UpdateData()
    {
        commandName = commandType.ToString();
        if (paramDict != null)
        {
            foreach (var pair in paramDict)
            {
                parameters.Add(pair.Key, pair.Value);
            }
        }
    }

    public string AddParam(string key, string value)
    {
        if (paramDict == null)
        {
            paramDict = new Dictionary<string, string>();
        }

        // Overwrites any existing value and returns the value just stored.
        return paramDict[key] = value;
    }

    /// <summary>
    /// Declared with new, so it is only used when the static type is TaskCommandData; calls through
    /// an object reference use the inherited ToString. For a command type of Foo with one pair, the
    /// result is "Foo :  k:a v:1".
    /// </summary>
    public new string ToString()
    {
        string result = commandType.ToString() + " : ";

        if (paramDict == null)
        {
            return result;
        }

        foreach (var pair in paramDict)
        {
            result += " k:" + pair.Key + " v:" + pair.Value;
        }

        return result;
    }

}
