using com.calnero.quests;
using Newtonsoft.Json;
using System.Collections.Generic;


/// <summary>
/// Serializable entry that places one quest under an area and an episode.
/// </summary>
[System.Serializable]
public class StoryQuest
{
    public int QuestId;
    public int AreaId;
    public int EpisodeId;
    [JsonIgnore] // JsonIgnore is required for this item because of circular json object reference. 
    public Quest Quest;
    public List<int> FollowerQuests;
}
