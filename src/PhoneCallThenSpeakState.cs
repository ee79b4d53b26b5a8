/*
 * On entry, hands its duration and finish callback to the animator's PhoneSpeakingState and clears
 * its own copy. The callback therefore fires when speaking ends rather than when this state exits.
 */
using System.Collections;
using UnityEngine;

public class PhoneCallThenSpeakState : LoopableAnimationStateBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        //inherit speaking stuff into speaking state
        PhoneSpeakingState speaking = animator.GetBehaviour<PhoneSpeakingState>();
        speaking.SetDuration(Duration);
        speaking.FinishCallback = FinishCallback;
        FinishCallback = null;
    }

    protected override IEnumerator Loop()
    {
        // Replaces the timed wait, so this state never fires Stop itself.
        yield return null;
    }
}
