/*
 * Adds no members to AnimationCompleteComponent; only its type sets it apart from the base.
 */
using UnityEngine;

namespace Match3
{
    public class DropSwapAnimationComponent : AnimationCompleteComponent
    {
    }
}
