/*
 * Asset of emotion entries looked up by name, with the first match winning.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeakerEmotionCollection : ScriptableObject
{
    public List<EmotionData> Emotions;

    public EmotionData GetByName(string emotionName)
    {
        return Emotions.Find(emotion => emotion.Name == emotionName);
    }
}
