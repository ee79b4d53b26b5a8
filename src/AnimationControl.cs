/*
 * Wraps an Animator so each played animation name can carry one completion callback, kept in a
 * dictionary until OnAnimationCompleteWithName reports that name, then run once and removed. Play
 * first runs any callback still waiting under the same name and then stores the new one, so
 * replaying a name neither drops nor stacks a waiter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationControl : MonoBehaviour {

    public Animator animator;
    private string _activeAnimation;
    /// <summary>
    /// Holds at most one callback per animation name; Play removes the old entry before Add, so Add
    /// never meets a duplicate key.
    /// </summary>
    private readonly Dictionary<string, Action> _callbacks = new Dictionary<string, Action>(); 

    public void Play(string animationName, Action callback)
    {
        Action pending;
        if (_callbacks.TryGetValue(animationName, out pending))
        {
            // Taken out before it runs, so a callback that replays this name keeps its new one.
            _callbacks.Remove(animationName);
            pending();
        }
        if (callback != null)
            _callbacks.Add(animationName, callback);

        _activeAnimation = animationName;
        animator.Play(_activeAnimation);
    }

    public void OnAnimationCompleteWithName(string animationName)
    {
        // A mismatched name is only logged: the active name is still cleared and the reported
        // name's callback still runs.
        if (animationName != _activeAnimation)
        {
            Debug.LogError("_activeAnimation: " + _activeAnimation + ", animationName: " + animationName);
        }

        _activeAnimation = null;
        Action callback;
        if (_callbacks.TryGetValue(animationName, out callback))
        {
            _callbacks.Remove(animationName);
            if(callback != null)
                callback();
        }
    }
}
