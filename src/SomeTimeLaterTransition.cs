/*
 * Plays a full-screen time-skip transition and completes when its sequence resolves. Hide mode
 * creates a new effect from a prefab; reveal mode reuses the effect under an existing
 * SomeTimeLaterCanvas object.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class SomeTimeLaterTransition : CutsceneCommand
{
    /// <summary>
    /// Names match the parameter keys read in ProcessCommandData.
    /// </summary>
    public enum Params
    {
        IsHideMode,
        TransitionDuration,
        TextDuration
    }

    
    public bool _isHideMode;
    public float _transitionDuration = 1.5f;
    public float _textDuration = 2f;
    
    public override void Start()
    {
        base.Start();
        
        
        if (_isHideMode)
        {
            var sometimeLater =  GameObject.Instantiate(Resources.Load("Prefabs/TransitionEffect/SomeTimeLater")) as GameObject;
            var som = sometimeLater.GetComponentInChildren<SomeTimeLaterTransEffect>();
            som.Initialize(Camera.main.transform, SomeTimeLaterTransEffect.Mode.Hide,_transitionDuration, _textDuration);
            som.StartSequence().Then(() =>
            {
                Complete();
            });
        }
        else
        {
            // Searches inactive children too. If no effect is found, it logs an error and
            // completes, so the cutscene still moves on.
            var som = GameObject.Find("SomeTimeLaterCanvas").GetComponentInChildren<SomeTimeLaterTransEffect>(true);
            if (som != null)
            {
                som.Initialize(Camera.main.transform, SomeTimeLaterTransEffect.Mode.Reveal, _transitionDuration,
                    _textDuration);
                som.StartSequence().Then(() => { Complete(); });
            }
            else
            {
                Debug.LogError("SomeTimeLaterTransEffect not found");
                Complete();
            }
        }
    }

    /// <summary>
    /// All three keys are required, so the field defaults of 1.5 and 2 seconds apply only when this
    /// method is not called.
    /// </summary>
    public override void ProcessCommandData()
    {
        _transitionDuration = commandData.GetFloatParam("TransitionDuration");
        _textDuration = commandData.GetFloatParam("TextDuration");
        _isHideMode = commandData.GetBoolParam("IsHideMode");
    }
}
