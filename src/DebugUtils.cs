/*
 * Formats arrays and dictionaries as brace-wrapped, comma-separated text for debug output,
 * returning "null" for a null argument; e.g. a dictionary holding a→1 and b→2 prints as {a:1,
 * b:2}.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class DebugUtils
{
    public static string ToString(Array array)
    {
        if (array == null) return "null";
        return "{" + string.Join(", ", array.Cast<object>().Select(o => o.ToString()).ToArray()) + "}";
    }

    public static string ToString<TKey, TValue>(Dictionary<TKey, TValue> dict)
    {
        if (dict == null) return "null";
        return "{" + string.Join(", ", dict.Select(kvp => kvp.Key.ToString() + ":" + kvp.Value.ToString()).ToArray()) + "}";
    }
}
