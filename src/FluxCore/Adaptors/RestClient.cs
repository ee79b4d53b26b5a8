using System;
using System.Collections;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// Sends RestRequests to one base address over HTTP. The requests run in the background; each
    /// callback runs later on the main loop, from a coroutine of a hidden runner object.
    /// </summary>
    public class RestClient
    {
        /// <summary>
        /// ExecuteAsync waits this long (milliseconds) before it gives up, as HttpClient does.
        /// </summary>
        private const int DefaultTimeout = 100000;

        private static readonly HttpClient Http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly string _baseUrl;

        public RestClient(string baseUrl)
        {
            // A base address ending with '/' and a resource starting with '/' join with one slash.
            _baseUrl = baseUrl.TrimEnd('/');
        }

        public void ExecuteAsync(RestRequest request, Action<IRestResponse> callback)
        {
            realExecuteAsync(request, DefaultTimeout, callback);
        }

        /// <summary>
        /// timeout is in milliseconds; int.MaxValue waits as long as it takes.
        /// </summary>
        public void realExecuteAsync(RestRequest request, int timeout, Action<IRestResponse> callback)
        {
            var task = Send(request, timeout);
            RestClientRunner.Get().StartCoroutine(Deliver(task, callback));
        }

        private async Task<RestResponse> Send(RestRequest request, int timeout)
        {
            var message = new HttpRequestMessage(new HttpMethod(request.Method.ToString()), _baseUrl + request.GetPathAndQuery());
            if (request.Body != null)
            {
                message.Content = new StringContent(request.Body, Encoding.UTF8, request.ContentType ?? "application/json");
            }
            try
            {
                using (var cancel = new CancellationTokenSource(timeout))
                using (var response = await Http.SendAsync(message, cancel.Token).ConfigureAwait(false))
                {
                    return new RestResponse(response.StatusCode, await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                return new RestResponse(0, e.Message);
            }
        }

        private static IEnumerator Deliver(Task<RestResponse> task, Action<IRestResponse> callback)
        {
            yield return new WaitUntil(() => task.IsCompleted);
            callback(task.Result);
        }

        private class RestResponse : IRestResponse
        {
            public HttpStatusCode StatusCode { get; private set; }
            public string Content { get; private set; }

            public RestResponse(HttpStatusCode statusCode, string content)
            {
                StatusCode = statusCode;
                Content = content;
            }
        }
    }

    /// <summary>
    /// Hidden object that runs the RestClient callbacks on the main loop; made again when a reset
    /// destroyed it.
    /// </summary>
    internal class RestClientRunner : MonoBehaviour
    {
        private static RestClientRunner _instance;

        public static RestClientRunner Get()
        {
            if (_instance == null)
            {
                var go = new GameObject("RestClientRunner");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<RestClientRunner>();
            }
            return _instance;
        }
    }
}
