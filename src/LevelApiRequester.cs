/*
 * Provides level operations for the editor on top of ContentLevelHelper. It builds Level objects
 * and query pair arrays and passes a null error callback on every call, so failed requests reach
 * no caller callback. The file also defines Level and its single and list reply envelopes.
 */
using Match3;
using System;
using System.Collections.Generic;
using System.Linq;

public class LevelApiRequester
{
    private readonly ContentLevelHelper _backendApi = new ContentLevelHelper();

    public void Create(string levelNo, string type, string group, string owner, string difficulty, LevelData data, Action<Level> callback)
    {
        // int.Parse throws FormatException for a non-numeric levelNo. For "42", the new level gets
        // levelNo 42, name "level42" and status 1.
        var levelApiData = new Level(int.Parse(levelNo), owner, "level" + levelNo, type, group, 1, difficulty, data);
        _backendApi.Post(levelApiData, callback, null);
    }

    public void Read(string levelNo,string type , string group , string owner, string difficulty, Action<List<Level>> callback)
    {
        // Filters are built as name, value pairs in the order AddQueryList expects. For example,
        // levelNo "3" with an empty owner gives {"levelNo","3"}.
        List<string> query = new List<string>();
        if (!string.IsNullOrEmpty(levelNo))
        {
            query.Add("levelNo");
            query.Add(levelNo);
        }
        if (!string.IsNullOrEmpty(owner))
        {
            query.Add("owner");
            query.Add(owner);
        }
        if (!string.IsNullOrEmpty(type))
        {
            query.Add("type");
            query.Add(type);
        }
        if (!string.IsNullOrEmpty(group))
        {
            query.Add("group");
            query.Add(group);
        }
        _backendApi.Get(callback,null,query.ToArray());
    }

    public void Read(int id, Action<Level> callback)
    {
        // An empty array sends no query parameters.
        _backendApi.Get(id, callback, null, new string[0]);
    }

    public void Update(int id,Level data, Action<Level> callback)
    {
        _backendApi.Put(id, data, callback, null);
    }
}

public class Level
{
    /// <summary>
    /// The constructor does not set id; Put and Get by id place it in the request path.
    /// </summary>
    public int id;
    public int levelNo;
    public string owner;
    public string name;
    public string type;
    public string group;
    public int status;
    public string difficulty;
    public LevelData data;

    public Level()
    {
    }

    public Level(int levelNo, string owner, string name, string type, string group, int status, string difficulty, LevelData data)
    {
        this.levelNo = levelNo;
        this.owner = owner;
        this.name = name;
        this.type = type;
        this.group = group;
        this.status = status;
        this.difficulty = difficulty;
        this.data = data;
    }
}

/// <summary>
/// Reply envelope whose data holds a single level.
/// </summary>
public class LevelResponse : CommonResponse
{
    public Level data;
}

/// <summary>
/// Reply envelope whose data holds a list of levels.
/// </summary>
public class LevelListResponse : CommonResponse
{
    public List<Level> data;
}
