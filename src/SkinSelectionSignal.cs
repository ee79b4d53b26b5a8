/*
 * Signal fired with two flags: whether skin selection is active, and whether any cutscene is
 * running at that moment. EnterSelection and ExitSelection set the flag and fire on every call,
 * even when the state is unchanged, and entering also plays a sound.
 */
using Zenject;
using com.calnero.sounds;

/// <summary>
///  fire when state changes
/// </summary>
public class SkinSelectionSignal : Signal<SkinSelectionSignal, bool, bool>
{
    [Inject]
    SoundManager _soundManager;
    [Inject]
    CutsceneManager _cutsceneManager;

    public enum States
    {
        InSelection, Idle,
    }

    public enum Trigger
    {
        InSelectionTrigger, IdleSelectionTrigger,
    }

    private bool _isInSelectionMode = false;

    public void EnterSelection()
    {
        _isInSelectionMode = true;
        _soundManager.PlaySound("10", false);
        Fire(_isInSelectionMode, _cutsceneManager.IsAnyCutsceneRunning());
    }

    public void ExitSelection()
    {
        _isInSelectionMode = false;
        Fire(_isInSelectionMode, _cutsceneManager.IsAnyCutsceneRunning());
    }

    public bool IsInSelection()
    {
        return _isInSelectionMode;
    }
}
