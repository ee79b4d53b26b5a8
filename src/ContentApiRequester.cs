/*
 * Performs create, read, update and delete on generic content entries addressed by type and item
 * name. Create and Update serialize a ContentApiData envelope as the request body, while Read and
 * Delete send type and name as query values. The static helper is shared by all instances with the
 * same T, because each closed generic type gets its own static field.
 */
using System;
using Newtonsoft.Json;

public class ContentApiRequester<T>
{
    private static readonly GenericBackendHelper _backendApi = new GenericBackendHelper();
   
    public void Create(string type, string name, T data, Action<string> callback)
    {
        var ss=JsonConvert.SerializeObject(new ContentApiData<T>(type, name, data));
        _backendApi.Post(ss, callback);
    }

    /// <summary>
    /// A null name reads every item of the given type, since the helper omits empty query values.
    /// </summary>
    public void Read(string type, string name = null, Action<string> callback = null)
    {
        _backendApi.Get(type, name, callback);
    }

    public void Update(string type, string name, T data, Action<string> callback)
    {
        var ss = JsonConvert.SerializeObject(new ContentApiData<T>(type, name, data));
        _backendApi.Put(ss, callback);
    }

    public void Delete(string type, string name, Action<string> callback)
    {
        _backendApi.Delete(type, name, callback);
    }
}
