/*
 * Loopable phone-speaking state, timed through PhoneCallThenSpeakState's handoff.
 */
using UnityEngine;

public class PhoneSpeakingState : LoopableAnimationStateBehaviour
{
}
