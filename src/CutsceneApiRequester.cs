/*
 * Runs create, read, update and delete calls for cutscenes against /editor/cutscenes and unwraps
 * the data field of each JSON reply. The base address comes from CONTENT_SERVER_URL or the
 * built-in address. Every call uses realExecuteAsync and the same status rule: nonzero and below
 * 400 counts as success. Unlike BaseContentHelper, onError is called without a null check, so
 * callers must pass both callbacks.
 */
using FluxCore.Adaptors;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneApiRequester
{
    private const string BasePath = @"https://content-beta.example";

    private const string ApiPath = "/editor/cutscenes";
    /// <summary>
    /// The address is resolved when each instance is constructed, not per request.
    /// </summary>
    RestClient _restClient = new RestClient(Environment.GetEnvironmentVariable("CONTENT_SERVER_URL") ?? BasePath);

    public void Create(CutsceneData cutsceneData, Action<CutsceneData> onSucces, Action<string> onError)
    {
        RestRequest createRequest = new RestRequest(ApiPath, Method.POST);
        createRequest.AddParameter("application/json", JsonConvert.SerializeObject(cutsceneData), ParameterType.RequestBody);
        _restClient.realExecuteAsync(createRequest, int.MaxValue, response =>
        {
            if (response.StatusCode != 0 && response.StatusCode < System.Net.HttpStatusCode.BadRequest)
            {
                // Success hands on only the data field of the CutsceneResponse envelope; the error
                // flag and message are not read.
                onSucces(JsonConvert.DeserializeObject<CutsceneResponse>(response.Content).data);
            }
            else
            {
                onError(response.Content);
            }
        });
    }

    public void Read(Action<List<CutsceneData>> onSucces, Action<string> onError)
    {
        RestRequest createRequest = new RestRequest(ApiPath, Method.GET);
        _restClient.realExecuteAsync(createRequest, int.MaxValue, response =>
        {
            if (response.StatusCode != 0 && response.StatusCode < System.Net.HttpStatusCode.BadRequest)
            {
                // The whole list in data is passed on, including an empty one.
                onSucces(JsonConvert.DeserializeObject<CutsceneListResponse>(response.Content).data);
            }
            else
            {
                onError(response.Content);
            }
        });
    }

    public void Read(string key, string value, Action<CutsceneData> onSucces, Action<string> onError)
    {
        RestRequest createRequest = new RestRequest(ApiPath, Method.GET);
        // Filters the collection by a single query parameter: key "name" with value "intro"
        // requests /editor/cutscenes?name=intro.
        createRequest.AddQueryParameter(key, value);
        _restClient.realExecuteAsync(createRequest, int.MaxValue, response =>
        {
            if (response.StatusCode != 0 && response.StatusCode < System.Net.HttpStatusCode.BadRequest)
            {
                // Takes the first match only. An empty result list is
                // reported through onError.
                List<CutsceneData> matches = JsonConvert.DeserializeObject<CutsceneListResponse>(response.Content).data;
                if (matches.Count > 0)
                {
                    onSucces(matches[0]);
                }
                else
                {
                    onError(response.Content);
                }
            }
            else
            {
                onError(response.Content);
            }
        });
    }

    public void Update(CutsceneData cutsceneData, Action<CutsceneData> onSucces, Action<string> onError)
    {
        // The path id comes from the object itself, so id 7 targets /editor/cutscenes/7, and the
        // full object is also sent as the body.
        RestRequest createRequest = new RestRequest($"{ApiPath}/{cutsceneData.id}", Method.PUT);
        createRequest.AddParameter("application/json", JsonConvert.SerializeObject(cutsceneData), ParameterType.RequestBody);
        _restClient.realExecuteAsync(createRequest, int.MaxValue, response =>
        {
            if (response.StatusCode != 0 && response.StatusCode < System.Net.HttpStatusCode.BadRequest)
            {
                onSucces(JsonConvert.DeserializeObject<CutsceneResponse>(response.Content).data);
            }
            else
            {
                onError(response.Content);
            }
        });
    }

    public void Delete(int id, Action<CutsceneData> onSucces, Action<string> onError)
    {
        // Only the id is sent; the reply is still read as a CutsceneResponse and its data is
        // returned.
        RestRequest createRequest = new RestRequest($"{ApiPath}/{id}", Method.DELETE);
        _restClient.realExecuteAsync(createRequest, int.MaxValue, response =>
        {
            if (response.StatusCode != 0 && response.StatusCode < System.Net.HttpStatusCode.BadRequest)
            {
                onSucces(JsonConvert.DeserializeObject<CutsceneResponse>(response.Content).data);
            }
            else
            {
                onError(response.Content);
            }
        });
    }
}

/// <summary>
/// Reply envelope for calls that return a single cutscene.
/// </summary>
public class CutsceneResponse : CommonResponse
{
    public CutsceneData data;
}

/// <summary>
/// Reply envelope for calls that return a list of cutscenes.
/// </summary>
public class CutsceneListResponse : CommonResponse
{
    public List<CutsceneData> data;
}
