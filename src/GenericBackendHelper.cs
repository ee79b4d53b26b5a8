/*
 * Calls the /api/contents endpoint, optionally filtered by type and itemId query values. Each call
 * hands the raw response body to the callback whatever the status. The public Get overloads all
 * funnel into the private Get, which uses optional named arguments.
 */
using FluxCore.Adaptors;
using System;

public class GenericBackendHelper
{
    private const string BaseUrl = @"https://content-beta.example/";
    private const string BaseEndPoint = "/api/contents";
    private const string TYPE = "type";
    private const string ITEMID = "itemId";
    public RestClient restClient;

    public GenericBackendHelper()
    {
        restClient = new RestClient(Environment.GetEnvironmentVariable("CONTENT_SERVER_URL") ?? BaseUrl);
    }
    public void Get(Action<string> callback)
    {
        Get(null, callback);
    }

    public void Get(string type, Action<string> callback)
    {
        Get(type, null, callback);
    }
    public void Get(string type, string itemId, Action<string> callback)
    {
        // The arguments are reordered to reach the private overload. For example, Get("level",
        // null, cb) requests /api/contents?type=level.
        Get(callback, type, itemId);
    }

    private void Get(Action<string> callback, string type=null, string itemId = null)
    {
        RestRequest request = new RestRequest(BaseEndPoint, Method.GET);
        // A null or empty value is omitted, so Get(cb) lists every entry.
        if (!string.IsNullOrEmpty(type))
        {
            request.AddQueryParameter(TYPE, type);
        }
        if (!string.IsNullOrEmpty(itemId))
        {
            request.AddQueryParameter(ITEMID, itemId);
        }

        // There is no status check: error bodies reach the callback exactly like successful ones.
        restClient.ExecuteAsync(request, (rr) => { callback(rr.Content); });
    }

    public void Post(string PostBody, Action<string> callback)
    {
        RestRequest request = new RestRequest(BaseEndPoint, Method.POST);
        if (PostBody != null)
            request.AddParameter("application/json", PostBody, ParameterType.RequestBody);
        restClient.ExecuteAsync(request, (rr) => { callback(rr.Content); }); 
    }

    public void Put(string PostBody, Action<string> callback)
    {
        // Put targets the collection endpoint, so the item is identified only by the body's
        // contents.
        RestRequest request = new RestRequest(BaseEndPoint, Method.PUT);
        if (PostBody != null)
            request.AddParameter("application/json", PostBody, ParameterType.RequestBody);
        restClient.ExecuteAsync(request, (rr) => { callback(rr.Content); });  
    }

    public void Delete(string type, string itemId, Action<string> callback)
    {
        RestRequest request = new RestRequest(BaseEndPoint, Method.DELETE);
        // Delete always adds both parameters, even when a value is null or empty.
        request.AddQueryParameter(TYPE, type);
        request.AddQueryParameter(ITEMID, itemId);
        restClient.ExecuteAsync(request, (rr) => { callback(rr.Content); });
    }
}
