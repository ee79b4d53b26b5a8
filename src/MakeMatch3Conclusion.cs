/*
 * Cutscene step that may have a fixed character comment on the last match-3 result. Every branch
 * ends in Complete, either at once or from the speech bubble group's callback.
 */
using UnityEngine;
using Zenject;

public class MakeMatch3Conclusion : CutsceneCommand
{
    [Inject]
    private Match3ResultTracker _match3ResultTracker;

    [Inject]
    private GameConfigurationManager _configManager;

    [Inject]
    private SpeechManager _speechManager;

    [Inject]
    private CharacterManager _characterManager;

    [Inject]
    private FluxCore.DataGenerator.DataManager _dataManager;

    [Inject]
    private com.calnero.localization.LocalizationManager _localizationManager;

    public override void Start()
    {
        base.Start();
        CharacterControl character = _characterManager.CreateOrGetCharacter("Meg");
        var performanceConclusion = _match3ResultTracker.GetPerformanceConclusion(true);
        // Comments only if no comment was made yet, a performance result exists, and a roll from 0
        // to 98 falls under the configured percentage. Example: 30 passes on rolls 0 to 29, and
        // the default 100 always passes.
        if (!_match3ResultTracker.megCommented &&
            performanceConclusion != Match3ResultTracker.Match3Performance.None &&
            Random.Range(0, 99) < _configManager.GetIntConfiguration("CommentAfterMatch3Percentage", 100))
        {
            // The performance value is cast straight to a bubble type, so the two enums must share
            // numeric values.
            SpeechBubble bubble = _speechManager.FindRandomGroupByType((SpeechBubbleType)performanceConclusion);
            if (bubble != null)
            {
                character.Wave();
                character.ShowSpeechBubbleGroup(bubble, () => { Complete(); });
            }
            else
            {
                Debug.LogError($"Could not find match3 conclusion for type {performanceConclusion}");
                Complete();
            }
        }
        else
        {
            Complete();
        }
    }
}
