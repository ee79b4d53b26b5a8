/*
 * Serializable story data that ties a task id to scene ids, with Percentage defaulting to 10.
 */
using Newtonsoft.Json;

[System.Serializable]
public class StoryTask
{
    public string PreSceneId;
    public string PostSceneId;
    public string TimeStartSceneId;
    public string TimeUpSceneId;
    public int TaskId;
    public int Percentage = 10;
}
