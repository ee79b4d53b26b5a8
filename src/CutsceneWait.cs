using DG.Tweening;

/// <summary>
/// Waits a number of seconds before completing.
/// </summary>
public class CutsceneWait : CutsceneCommand
{
    public float _duration;

    public override void Start()
    {
        base.Start();
        // With zero, a negative or a missing Duration no tween is made and Complete is
        // called at once.
        if (_duration > 0)
            DOTween.Sequence().AppendInterval(_duration).OnComplete(() => { Complete(); });
        else
            Complete();
    }

    public override void Complete()
    {
        base.Complete();
    }

    public override void ProcessCommandData()
    {
        _duration = commandData.GetOptionalFloatParam("Duration");
    }
}
