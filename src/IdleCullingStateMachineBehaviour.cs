using UnityEngine;

public class IdleCullingStateMachineBehaviour : StateMachineBehaviour
{
    public string cullingStateName;

    //OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The animator is disabled on entering the state whose name matches cullingStateName and
        // enabled on any other, which stops idle animation updates. Once disabled, it will not
        // evaluate further states until something else re-enables it.
        animator.enabled = !stateInfo.IsName(cullingStateName);
    }
}
