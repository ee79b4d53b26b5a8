/*
 * Adds an optional timed run to an animation state. Calling SetDuration before entry arms the
 * timer; on entry, a coroutine on the character waits Duration and then fires the Stop trigger.
 * Exit fires Stop at once when untimed, but when timed it only cancels the coroutine, without
 * firing a trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoopableAnimationStateBehaviour : GenericAnimationStateBehaviour
{
    private string ExitParameter = "Stop";
    public float Duration;
    protected bool _timed;
    private Coroutine _routine;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);

        if (_timed)
        {
            // A StateMachineBehaviour cannot run coroutines itself, so the character component
            // hosts this one.
            _routine = Character.StartCoroutine(Loop());
        }
    }

    public void SetDuration(float duration)
    {
        Duration = duration;
        _timed = true;
    }

    protected virtual IEnumerator Loop()
    {
        yield return new WaitForSeconds(Duration);
        Debug.Log(Character + " timed animation finish.");
        Animator.SetTrigger(ExitParameter);
        _timed = false;
    }

    public void Exit()
    {
        if (!_timed) // if not phoning continously
        {
            Animator.SetTrigger(ExitParameter);
        }
        else
        {
            Character.StopCoroutine(_routine);
            Debug.Log("You canceled a timed animation.");
        }

        _timed = false;
    }
}
