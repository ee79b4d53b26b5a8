using UnityEngine;

/// <summary>
/// Yield instruction that waits the given number of frames.
/// </summary>
public class WaitForFrame : CustomYieldInstruction
{
    private readonly int _targetFrame;

    public WaitForFrame(int frames)
    {
        _targetFrame = Time.frameCount + frames;
    }

    public override bool keepWaiting => Time.frameCount < _targetFrame;
}
