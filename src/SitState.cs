/*
 * Sitting state that, only for characters with a CustomerAI, fires a random trigger from
 * SitVariationTriggers every 5 to 29 seconds until the state exits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SitState : GenericAnimationStateBehaviour
{
    public List<string> SitVariationTriggers;

    private Coroutine _randomActionRoutine;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        //cutscenes will walk away after a while anyways no need for random actions
        if (Character.gameObject.GetComponent<CustomerAI>() != null)
        {
            _randomActionRoutine = Character.StartCoroutine(DoRandomSitingAction());
        }
    }

    private IEnumerator DoRandomSitingAction()
    {
        // An empty trigger list ends the loop at once.
        while (SitVariationTriggers.Count > 0)
        {
            // Integer Random.Range excludes its upper bound, so waits are 5 to 29 whole seconds.
            yield return new WaitForSeconds(Random.Range(5, 30));
            Animator.SetTrigger(SitVariationTriggers.GetRandomElement());
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateExit(animator, animatorStateInfo, layerIndex);
        // The null check covers characters for which no routine was ever started.
        if (_randomActionRoutine != null)
        {
            Character.StopCoroutine(_randomActionRoutine);
        }
    }
}
