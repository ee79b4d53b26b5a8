/*
 * ScriptableObject holding speech bubble groups. Editor validation keeps the groups sorted by Id,
 * and FindGroup returns the first group whose Name matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpeechBalloonCollection : ScriptableObject
{
    public List<SpeechBubble> SpeechBubble;

    private void OnValidate()
    {
        SpeechBubble = SpeechBubble.OrderBy(p => p.Id).ToList();
    }

    /// <summary>
    /// List.Find returns null when no group has that name.
    /// </summary>
    public SpeechBubble FindGroup(string ballonName)
    {
        return SpeechBubble.Find(var => ballonName == var.Name);
    }
}

[System.Serializable]
public class SpeechBubble
{
    public int Id;
    public SpeechBubbleType Type;
    public string Name;
    public List<SpeechBubbleData> SpeechBubbleData;

    void OnValidate()
    {
        SpeechBubbleData = SpeechBubbleData.OrderBy(p => p.Order).ToList();
    }
}

[System.Serializable]
public class SpeechBubbleData
{
    public int Id;
    public int Order;
    public float Duration;
    public string SpeakerId;
    public int SpeechBubbleId;
    public string Text;
    public string SpeakerName;
}
