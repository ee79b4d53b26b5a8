/*
 * Asset that indexes its StoryTask list by TaskId after Unity deserializes it.
 */
using System.Collections.Generic;
using UnityEngine;


public class StoryTaskCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<StoryTask> StoryTasks;
    private Dictionary<int, StoryTask> TaskToStoryTask = new Dictionary<int, StoryTask>();

    public void OnAfterDeserialize()
    {
        foreach (StoryTask storyTask in StoryTasks)
        {
            // A later entry with the same TaskId replaces an earlier one.
            TaskToStoryTask[storyTask.TaskId] = storyTask;
        }
    }

    public StoryTask getStoryTaskByTaskId(int taskId)
    {
        // Throws KeyNotFoundException for an unknown id.
        return TaskToStoryTask[taskId];
    }
    
    public void OnBeforeSerialize()
    {
    }
}
