/*
 * Adapts BaseContentHelper to levels under /editor/levels. Each method chooses the item path by id
 * or the collection path, then unwraps the response envelope: data for levels, message for delete.
 * Failures reach the caller's error callback unchanged.
 */
using Match3;
using System;
using System.Collections.Generic;

public class ContentLevelHelper : BaseContentHelper
{
    private const string BaseEndPoint = "/editor/levels";
    /// <summary>
    /// For example, id 12 requests "/editor/levels/12" and expects a LevelResponse whose data is
    /// the single level.
    /// </summary>
    public void Get(int id, Action<Level> callback, Action<string> error, params string[] queryList)
    {
        Get("/editor/levels/" + id, (LevelResponse lr) => callback(lr.data), error, queryList);
    }

    public void Get(Action<List<Level>> callback, Action<string> error, params string[] queryList)
    {
        // The collection path returns a LevelListResponse, and only its data list reaches the
        // callback.
        Get(BaseEndPoint, (LevelListResponse lr) => callback(lr.data), error, queryList);
    }

    public void Post(Level PostBody, Action<Level> callback, Action<string> error, params string[] queryList)
    {
        Post(BaseEndPoint, PostBody, (LevelResponse lr) => callback(lr.data), error, queryList);
    }

    public void Put(int id, Level PostBody, Action<Level> callback, Action<string> error, params string[] queryList)
    {
        Put("/editor/levels/" + id, PostBody, (LevelResponse levelResponse) => callback(levelResponse.data), error, queryList);
    }

    public void Delete(int id, Action<string> callback, Action<string> error, params string[] queryList)
    {
        // Delete reports the server's message string instead of a level.
        Delete("/editor/levels/" + id, (CommonResponse lr) => callback(lr.message), error, queryList);
    }
}
