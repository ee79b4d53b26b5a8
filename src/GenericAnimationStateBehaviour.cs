/*
 * Base for character animator states. On entry it caches the character, its item controller and
 * the animator, hides all items, then shows those listed in RequiredItems by index. On exit it
 * invokes FinishCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenericAnimationStateBehaviour : StateMachineBehaviour
{
    public List<int> RequiredItems;
    public Action FinishCallback;
    public string EnterParameter;

    protected CharacterControl Character;
    protected CharacterItemController ItemController;
    protected Animator Animator;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        Character = animator.GetComponent<CharacterControl>();
        ItemController = animator.GetComponent<CharacterItemController>();

        ItemController.HideAll();
        RequiredItems.ForEach(i =>
        {
            ItemController.ShowItem(i);
        });

        Animator = animator;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        // The callback is not cleared here, so it runs on every later exit until it is replaced or
        // set to null.
        if (FinishCallback != null)
        {
            FinishCallback();
        }
    }
}
