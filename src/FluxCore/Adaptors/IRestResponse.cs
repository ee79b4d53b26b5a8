using System.Net;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// The answer to a RestRequest. A request that got no answer (no connection, timeout) has
    /// status 0 and the failure's message as content.
    /// </summary>
    public interface IRestResponse
    {
        HttpStatusCode StatusCode { get; }
        string Content { get; }
    }
}
