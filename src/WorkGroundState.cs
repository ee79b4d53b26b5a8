/*
 * Loopable ground-work state that inherits the timed run and the Stop exit.
 */
using UnityEngine;

public class WorkGroundState : LoopableAnimationStateBehaviour
{

    
}
