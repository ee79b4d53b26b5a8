/*
 * Reference-counts named locks. AddLock raises a key's count, RemoveLock lowers it and drops the
 * key at zero, and IsOpen is true only when no key remains. Example: AddLock("a") twice, then
 * RemoveLock("a") once, leaves a:1, which is still closed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class KeyCounter {
    Dictionary<string, int> _keys = new Dictionary<string, int>();

    public void AddLock(string key) {
        if (!_keys.ContainsKey(key)) {
            _keys.Add(key, 0);
        }
        _keys[key]++;
    }

    public void RemoveLock(string key) {
        if (_keys.ContainsKey(key)) {
            _keys[key]--;
            if (_keys[key] == 0) {
                _keys.Remove(key);
            }
        } else {
            // Removing a key that is not held changes nothing except logging this error.
            Debug.LogError($"key {key} is not in the dictionary.");
        }
    }

    public bool IsOpen() {
        return _keys.Count == 0;
    }

    /// <summary>
    /// Drops every lock at once, whatever the counts.
    /// </summary>
    public void Reset() {
        _keys = new Dictionary<string, int>();
    }

    public string LogDictionary() {
        var builder = new StringBuilder();
        foreach (var item in _keys) {
            builder.AppendFormat("{0}:{1}\n", item.Key, item.Value);
        }

        return builder.ToString();
    }
}
