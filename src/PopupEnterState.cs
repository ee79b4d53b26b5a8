/*
 * Animator state behaviour that forwards the state's enter and exit to optional Action callbacks
 * assigned from code; an unassigned callback is skipped.
 */
using System;
using UnityEngine;

public class PopupEnterState : StateMachineBehaviour
{
    public Action StateEnter;
    public Action StateExit;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (StateEnter != null)
        {
            StateEnter.Invoke();
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (StateExit != null)
        {
            StateExit.Invoke();
        }
    }
}
