/*
 * Animates a character in response to dialog events from the injected DialogManager, registering
 * with it in Start and removing itself in OnDestroy. In default mode it shows a "..." speech
 * balloon while a speech whose active speaker matches this character's panel id is running. It
 * hides the balloon when that speech passes or the dialog ends. In custom mode a named looping
 * action plays for the whole dialog instead, and speeches are ignored.
 */
using UnityEngine;
using System.Diagnostics;
using Zenject;

public class CharacterAnimateOnDialog : MonoBehaviour,IDialogSubscriber,ISubscriber {
    [Inject]
    DialogManager dialogManager;
    [SerializeField]
    bool LogEnable;

    private CharacterControl _characterControl;

    private string _customLoopAnimation;
    private bool _customMode;
    /// <summary>
    /// Tracks whether the balloon is showing, so repeated start or pass events don't show or hide
    /// it twice.
    /// </summary>
    private bool _speaking;

    private string _id;

    void Start()
    {
        _characterControl = GetComponent<CharacterControl>();
        // Speaker ids are compared as strings, so panel id 3 matches a speaker "3".
        _id = "" + _characterControl.CharacterPanelId;

        dialogManager.AddDelegate(this);
    }

    public void SetCustomLoopMode(string animationName)
    {
        _customLoopAnimation = animationName;
        _customMode = true;
    }

    public void SetDefaultMode()
    {
        _customMode = false;
        _customLoopAnimation = null;
    }

    #region IDialogSubscriber member

    public void DialogStarted(Dialog dialog)
    {
        Log("DialogStarted ");

        if (_customMode)
        {
            _characterControl.PlayAction(_customLoopAnimation);
        }
    }

    public void DialogEnded(Dialog dialog)
    {
        Log("DialogEnded ");

        if (_customMode)
        {
            _characterControl.StopLoopAction(_customLoopAnimation);
        }
        else if (_speaking)
        {
            _characterControl.SpeechBalloon.Hide();
            _speaking = false;
        }
    }

    public void SpeechPassed(Speech speech)
    {
        if (!_customMode && speech.GetActiveSpeaker() == _id)
        {
            Log("SpeechPassed animation end!");
            if (_speaking)
            {
                _characterControl.SpeechBalloon.Hide();
                _speaking = false;
            }
        }
    }

    public void SpeechStarted(Speech speech)
    {
        if (!_customMode && speech.GetActiveSpeaker() == _id)
        {
            Log("SpeechStarted animation started!");
            if (!_speaking)
            {
                _speaking = true;
                _characterControl.SpeechBalloon.Show("...");
            }
        }
    }

    #endregion

    void OnDestroy()
    {
        dialogManager.RemoveDelegate(this);
    }

    #region ISubscriber member

    public void CancelSubscription()
    {
    }

    public void Subscribe()
    {
    }

    #endregion

    /// <summary>
    /// Calls are compiled out outside the editor, and even in the editor they print only when
    /// LogEnable is set.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void Log(string str)
    {
        if (LogEnable)
            UnityEngine.Debug.LogFormat(
      "{0} {1} speaking:{2} AnimateOnDialog", name,str, _speaking);
    }
}
