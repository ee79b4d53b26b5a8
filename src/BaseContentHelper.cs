/*
 * Sends JSON GET, POST, PUT and DELETE requests to a content server and reports each result
 * through callbacks. The server address comes from the CONTENT_SERVER_URL environment variable, or
 * the built-in address when that variable is unset. Each verb builds a request, adds query pairs
 * through AddQueryList and runs it asynchronously on the shared restClient. A nonzero status below
 * 400 goes to the success callback, deserialized to T in every method but GetRaw. Any other status
 * passes the raw body to the optional error callback. Subclasses reuse these methods through the
 * inherited client.
 */
using com.calnero.managers;
using FluxCore.Adaptors;
using System;

public class BaseContentHelper
{
    protected const string BaseUrl = "https://content-beta.example";
    protected RestClient restClient;

    public BaseContentHelper()
    {
        // The environment variable is read once, here, so an instance keeps the address it was
        // built with.
        restClient = new RestClient(Environment.GetEnvironmentVariable("CONTENT_SERVER_URL") ?? BaseUrl);
    }

    public void Get<T>(string path,Action<T> callback,Action<string> error,params string[] queryList)
    {
        // Get is GetRaw plus deserialization, which runs only after the status check has passed,
        // so error only ever receives raw text.
        GetRaw(path,
                    (string st) => callback(JsonSupport.LoadFromString<T>(st)),
                    error, queryList);
    }
    
    public void GetRaw(string path,Action<string> callback, Action<string> error, params string[] queryList)
    {
        var request = new RestRequest(path, Method.GET);
        request.AddQueryList(queryList);
        restClient.ExecuteAsync(request, (rr) =>
        {
            // Any nonzero status below 400 counts as success, including 3xx responses.
            if (rr.StatusCode != 0 && rr.StatusCode < System.Net.HttpStatusCode.BadRequest)
            {
                callback(rr.Content);
            }
            else if (error != null)
            {
                // With a null error callback a failed request is dropped without notice; the
                // success callback gets no null check.
                error(rr.Content);
            }
        });
    }

    public void Post<T>(string path, object PostBody, Action<T> callback, Action<string> error,params string[] queryList)
    {
        var request = new RestRequest(path, Method.POST);
        request.AddQueryList(queryList);
        // A null body sends the request with no body at all rather than a serialized JSON null.
        if (PostBody != null)
            request.AddParameter("application/json", JsonSupport.Serialize(PostBody), ParameterType.RequestBody);
        restClient.ExecuteAsync(request, (rr) =>
        {
            if (rr.StatusCode != 0 && rr.StatusCode < System.Net.HttpStatusCode.BadRequest)
            {
                callback(JsonSupport.LoadFromString<T>(rr.Content));
            }
            else if (error != null)
            {
                error(rr.Content);
            }
        });
    }

    public void Put<T>(string path, object PostBody, Action<T> callback, Action<string> error, params string[] queryList)
    {
        var request = new RestRequest(path, Method.PUT);
        request.AddQueryList(queryList);
        if (PostBody != null)
            request.AddParameter("application/json", JsonSupport.Serialize(PostBody), ParameterType.RequestBody);
        restClient.ExecuteAsync(request, (rr) =>
        {
            if (rr.StatusCode != 0 && rr.StatusCode < System.Net.HttpStatusCode.BadRequest)
            {
                callback(JsonSupport.LoadFromString<T>(rr.Content));
            }
            else if (error != null)
            {
                error(rr.Content);
            }
        });
    }

    public void Delete<T>(string path, Action<T> callback, Action<string> error, params string[] queryList)
    {
        var request = new RestRequest(path, Method.DELETE);
        request.AddQueryList(queryList);

        restClient.ExecuteAsync(request, (rr) =>
        {
            if (rr.StatusCode != 0 && rr.StatusCode < System.Net.HttpStatusCode.BadRequest)
            {
                // Delete also deserializes the response body into T, so callers choose an envelope
                // type for the reply.
                callback(JsonSupport.LoadFromString<T>(rr.Content));
            }
            else if (error != null)
            {
                error(rr.Content);
            }
        });
    }
}

internal static class RestRequestExt
{
    /// <summary>
    /// Reads queryList as alternating name and value entries: {"owner","a","type","b"} adds owner=a
    /// and type=b. Length / 2 truncates, so an odd count drops the last entry (5 entries give 2
    /// pairs), and an empty array adds nothing.
    /// </summary>
    public static void AddQueryList(this RestRequest request, string[] queryList)
    {
        for (int i = 0; i < queryList.Length / 2; i++)
        {
            request.AddQueryParameter(queryList[2 * i], queryList[2 * i + 1]);
        }
    }
}
