using System;
using UnityEngine;

namespace Tests.Data
{
    /// <summary>The player's part in a cutscene's dialog: Next is tapped whenever it shows.</summary>
    public static class StoryPlayer
    {
        /// <summary>Runs frames until the condition holds, playing every dialog that shows meanwhile.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds) => EngineLoop.RunUntil(() =>
        {
            var window = DialogWindow.instance;
            if (window != null && window.gameObject.activeSelf && window.NextButton.gameObject.activeInHierarchy)
            {
                EngineLoop.Click(window.NextButton.gameObject);
            }

            return condition();
        }, maxSeconds);
    }
}
