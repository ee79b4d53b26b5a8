/*
 * Data model for dialogs: a Dialog holds its id and speeches, and each Speech lists its speakers,
 * which OnAfterDeserialize re-indexes by Side so a speaker can be looked up by side. SideExtension
 * maps a Side to a horizontal anchor value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class Dialog
{
    public string id;
    public List<Speech> speechs = new List<Speech>();
}

[Serializable]
public class Speech : ISerializationCallbackReceiver
{
    public int order;
    public string text;
    public Side side;
    public bool IsPhoneActive;
    public string BackgroundName;

    /// <summary>
    /// JSON field "speakers" fills this list; the dictionary below is ignored by JSON and built
    /// from it, a later speaker on the same side winning.
    /// </summary>
    [JsonProperty("speakers")]
    public List<Speaker> speakersList = new List<Speaker>();

    [JsonIgnore]
    public Dictionary<Side, Speaker> speakers = new Dictionary<Side, Speaker>();

    /// <summary>
    /// Gets active speakerId.
    /// </summary>
    public string GetActiveSpeaker()
    {
        // Throws KeyNotFoundException when no speaker stands on the speech's own side.
        return speakers[side].speakerId;
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        foreach (Speaker speaker in speakersList)
        {
            speakers[speaker.side] = speaker;
        }
    }
}

[Serializable]
public class Speaker
{
    public string speakerName;
    public string spriteName;
    public string speakerId;
    public string emotionPrefabName;
    public Side side;
}

public static class SideExtension
{
    public static float GetAnchorX(this Side _side)
    {
        // Any Side not listed falls back to 0.5; Left and Leftin give 0.1, Right and Rightin give
        // 0.9.
        float value = 0.5f;

        switch (_side)
        {
            case Side.Left: value = 0.1f; break;
            case Side.Leftin: value = 0.1f; break;
            case Side.Rightin: value = 0.9f; break;
            case Side.Right: value = 0.9f; break;
        }

        return value;
    }
}
