/*
 * Lists the character prefabs under the Resources folder Characters by object name. For one named
 * character, it also lists the enter parameters of its Animator's state behaviours and marks which
 * of them loop. The animation list is read from a temporary instance that is created and then
 * destroyed within the same call.
 */
using backend;
using com.calnero.localization;
using com.calnero.puzzlecafe;
using com.calnero.UI;
using FluxCore.CommandData;
using Newtonsoft.Json;
using RSG;
using System.Collections.Generic;
using Tween;
using Tween.Command;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public static class CSECharacterHelper
{
    public struct CSECharacterAnimData
    {
        public string name;
        public bool isLoopable;
    }

    public static List<string> GetCharacterList()
    {
        CharacterControl[] cc = Resources.LoadAll<CharacterControl>("Characters");

        List<string> names = new List<string>();
        foreach (CharacterControl c in cc)
        {
            names.Add(c.name);
        }

        return names;
    }

    public static List<CSECharacterAnimData> GetAnimationListOfCharacter(string name)
    {
        List<CSECharacterAnimData> result = new List<CSECharacterAnimData>();

        GameObject characterPrefab = GameObject.Instantiate(Resources.Load<GameObject>("Characters/" + name));
        Animator animator = characterPrefab.GetComponent<Animator>();
        GenericAnimationStateBehaviour[] animationStateBehaviours = animator.GetBehaviours<GenericAnimationStateBehaviour>();

        foreach (GenericAnimationStateBehaviour behaviour in animationStateBehaviours)
        {
            // States whose behaviour has no enter parameter are left out of the result.
            if (string.IsNullOrEmpty(behaviour.EnterParameter) == false)
            {
                // isLoopable is true for LoopableAnimationStateBehaviour and for any type derived
                // from it.
                result.Add(new CSECharacterAnimData { name = behaviour.EnterParameter, isLoopable = behaviour is LoopableAnimationStateBehaviour });
            }
        }

        GameObject.Destroy(characterPrefab);

        return result;
    }
}
