using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationControl : MonoBehaviour {

    public Animator animator;
    private string _activeAnimation;
    private readonly Dictionary<string, Action> _callbacks = new Dictionary<string, Action>(); 

    /// <summary>
    /// Replaying an animation that still has a pending callback fires that old callback first, so
    /// no callback is dropped; this also keeps Add from throwing on a duplicate key.
    /// </summary>
    public void Play(string animationName, Action callback)
    {
        if (_callbacks.ContainsKey(animationName))
        {
            _callbacks[animationName]();
            _callbacks.Remove(animationName);
        }
        if (callback != null)
            _callbacks.Add(animationName, callback);

        _activeAnimation = animationName;
        animator.Play(_activeAnimation);
    }

    /// <summary>
    /// Driven by animation events; a name other than the active one is logged but its callback
    /// still runs.
    /// </summary>
    public void OnAnimationCompleteWithName(string animationName)
    {
        if (animationName != _activeAnimation)
        {
            Debug.LogError("_activeAnimation: " + _activeAnimation + ", animationName: " + animationName);
        }

        _activeAnimation = null;
        Action callback;
        if (_callbacks.TryGetValue(animationName, out callback))
        {
            if(callback != null)
                callback();
            _callbacks.Remove(animationName);
        }
    }
}
