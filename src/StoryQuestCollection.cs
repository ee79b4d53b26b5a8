/*
 * Asset that holds story quests as a list and, after Unity deserializes it, indexes them by quest
 * id and also by area, episode and quest id. Lookups index the dictionaries directly, so an id
 * that is absent from the list throws KeyNotFoundException instead of returning null.
 * OnBeforeSerialize does nothing, so only the list is saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryQuestCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<StoryQuest> StoryQuests;
    /// <summary>
    /// Rebuilt from StoryQuests in OnAfterDeserialize.
    /// </summary>
    private Dictionary<int, StoryQuest> QuestToStoryQuest = new Dictionary<int, StoryQuest>();
    
    // AreaId : { EpisodeId : { QuestId : StoryQuest } }
    private Dictionary<int, Dictionary<int, Dictionary<int, StoryQuest>>> DetailedDic = new Dictionary<int, Dictionary<int, Dictionary<int, StoryQuest>>>();

    public void OnAfterDeserialize()
    {
        foreach (StoryQuest storyQuest in StoryQuests)
        {   
            // General Dict
            QuestToStoryQuest[storyQuest.QuestId] = storyQuest;
            
            // Detailed Dict
            if (!DetailedDic.ContainsKey(storyQuest.AreaId))
            {
                // Each nesting level is created the first time it is seen, so the assignment below
                // always has a dictionary to write into.
                DetailedDic.Add(storyQuest.AreaId, new Dictionary<int, Dictionary<int, StoryQuest>>());
            }

            if (!DetailedDic[storyQuest.AreaId].ContainsKey(storyQuest.EpisodeId))
            {
                DetailedDic[storyQuest.AreaId].Add(storyQuest.EpisodeId, new Dictionary<int, StoryQuest>());
            }

            // Indexer assignment is used instead of Add, so a repeated QuestId keeps the last
            // entry rather than throwing.
            DetailedDic[storyQuest.AreaId][storyQuest.EpisodeId][storyQuest.QuestId] = storyQuest;
        }
    }

    public void OnBeforeSerialize()
    {
    }

    public StoryQuest GetStoryQuestByQuestId(int questId)
    {
        return QuestToStoryQuest[questId];
    }

    public Dictionary<int, Dictionary<int, StoryQuest>> GetStoryQuestsByArea(int areaId)
    {
        return DetailedDic[areaId];
    }
        
    public Dictionary<int, StoryQuest> GetStoryQuestsByEpisode(int areaId, int episodeId)
    {
        return DetailedDic[areaId][episodeId];
    }
}
