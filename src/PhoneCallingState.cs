/*
 * Phone-calling animation state that adds nothing to the base behaviour.
 */
using UnityEngine;

public class PhoneCallingState : GenericAnimationStateBehaviour
{
}
