/*
 * Tracks named locks through a KeyCounter and reports open/closed changes to an optional callback.
 * It starts open, and the callback fires only when adding or removing a lock actually flips that
 * state.
 */
using UnityEngine;
using System;

public class ActionKeyCounter {
    KeyCounter _keyCounter;
    Action<bool> _action;
    bool _open;
    public ActionKeyCounter(Action<bool> action = null) {
        _open = true;
        _keyCounter = new KeyCounter();
        _action = action;
    }

    void SetState(bool newState) {
        if(newState != _open) {
            _open = newState;
            if (_action != null) {
                _action(newState);
            }
        }     
    }

    public void AddLock(string key) {
        _keyCounter.AddLock(key);
        SetState(_keyCounter.IsOpen());
    }
    public void RemoveLock(string key) {
        _keyCounter.RemoveLock(key);
        SetState(_keyCounter.IsOpen());
    }
}
