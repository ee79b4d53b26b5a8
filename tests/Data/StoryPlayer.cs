using System;
using System.Reflection;
using UnityEngine;

namespace Tests.Data
{
    /// <summary>
    /// The player's part in a cutscene's dialog: the dialog box's enter and exit animations end in the state
    /// their clips lead to (the window prefab's clips are not written), and Next is tapped.
    /// </summary>
    public static class StoryPlayer
    {
        private static readonly FieldInfo Playing = typeof(AnimationControl).GetField("_activeAnimation", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Runs frames until the condition holds, playing every dialog that shows meanwhile.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds) => EngineLoop.RunUntil(() =>
        {
            var window = DialogWindow.instance;
            if (window != null && window.gameObject.activeSelf)
            {
                var box = window.Speech.animator;
                var playing = (string)Playing.GetValue(box);
                if (playing != null)
                {
                    box.animator.Play(playing == "Enter_DialogBox" ? "Idle_DialogBox" : "Disabled_DialogBox");
                    box.OnAnimationCompleteWithName(playing);
                }
                else if (window.NextButton.gameObject.activeInHierarchy)
                {
                    EngineLoop.Click(window.NextButton.gameObject);
                }
            }

            return condition();
        }, maxSeconds);
    }
}
