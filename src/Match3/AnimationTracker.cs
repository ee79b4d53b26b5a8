/*
 * Tracks running animations as a set of string keys so other code can ask whether any are still
 * playing, and keeps the largest number of keys ever held at once. Callers register a key when an
 * animation starts and unregister the same key when it ends. The object-based overload builds that
 * key from an instance ID and a label.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class AnimationTracker : MonoBehaviour
    {
        public static AnimationTracker Instance;

        private static readonly string space = " ";

        /// <summary>
        /// High-water mark of the set's size, raised in RegisterAnimation; Reset leaves it
        /// unchanged.
        /// </summary>
        private int maxCount = 0;
        public HashSet<string> registeredAnimations = new HashSet<string>();

        private void Awake()
        {
            Instance = this;
        }

        public void Reset()
        {
            registeredAnimations.Clear();
        }

        /// <summary>
        /// Registering a key already present changes nothing, so a single UnregisterAnimation ends
        /// it however many times it was registered.
        /// </summary>
        public string RegisterAnimation(string key)
        {
            if (!registeredAnimations.Contains(key))
            {
                registeredAnimations.Add(key);
            }

            if (GetRegisteredAnimaitonCount() > maxCount)
            {
                maxCount = GetRegisteredAnimaitonCount();
            }

            return key;
        }

        public string RegisterAnimation(GameObject animationObj, string label)
        {
            // Instance ID 42 with label "Fall" gives the key "42 Fall"; pass the same object and
            // label to unregister it.
            string key = animationObj.GetInstanceID() + space + label;
            return RegisterAnimation(key);
        }

        public void UnregisterAnimation(string key)
        {
            if (registeredAnimations.Contains(key))
            {
                registeredAnimations.Remove(key);
            }
        }

        public bool IsAnyPlaying()
        {
            return registeredAnimations.Count != 0;
        }

        public int GetRegisteredAnimaitonCount()
        {
            return registeredAnimations.Count;
        }

        public int GetMaxCount()
        {
            return maxCount;
        }

        public string PrintAnimations()
        {
            string result = string.Empty;

            foreach (string animation in registeredAnimations)
            {
                Debug.Log(animation);
                result += animation + System.Environment.NewLine;
            }

            return result;
        }
    }
}
