/*
 * Animator walk state. On entry it hides held items and resumes the NavMeshAgent. Each frame it
 * then steers the character along the agent's path, stopping it on arrival or when the path ends
 * early.
 */
using UnityEngine;
using UnityEngine.AI;

public class WalkState : StateMachineBehaviour
{
    public CharacterControl _character;

    public NavMeshAgent _agent;

    public override void OnStateEnter(
        Animator animator,
        AnimatorStateInfo animatorStateInfo,
        int layerIndex
    )
    {
        animator.GetComponent<CharacterItemController>().HideAll();

        _character = animator.GetComponent<CharacterControl>();
        _agent = animator.GetComponent<NavMeshAgent>();
        _agent.isStopped = false;
    }

    public override void
    OnStateUpdate(
        Animator animator,
        AnimatorStateInfo animatorStateInfo,
        int layerIndex
    )
    {
        if (_agent.enabled)
        {
            if (!_agent.isStopped)
            {
                // While still beyond stopping range the character keeps moving: a remaining
                // distance of 2.0 with a stopping distance of 0.5 gives 1.5, so it moves by
                // desiredVelocity.
                if (_agent.remainingDistance - _agent.stoppingDistance > 0)
                {
                    _character.Move(_agent.desiredVelocity);
                }
                else if (_agent.hasPath)
                {
                    _character.Stop();
                    // Arrival also leaves stoppingDistance at 0.1 for later paths.
                    _agent.stoppingDistance = 0.1f;
                }
                else if (_agent.pathPending)
                {
                    // No path exists yet while one is pending, so the character is neither moved
                    // nor stopped this frame.
                    Debug.Log(_agent + " path pending.");
                }
                else
                {
                    Debug.LogError(_agent + " path terminated early.");
                    _character.Stop();
                }
            }
        }
    }
}
