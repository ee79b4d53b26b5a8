/*
 * After the base entry setup, plays character sound "16" when the state is entered.
 */
using UnityEngine;

public class CheerState : GenericAnimationStateBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        Character.PlaySound("16");
    }
}
