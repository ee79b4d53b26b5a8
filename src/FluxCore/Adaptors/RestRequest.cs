using System;
using System.Collections.Generic;

namespace FluxCore.Adaptors
{
    public enum Method
    {
        GET,
        POST,
        PUT,
        DELETE
    }

    public enum ParameterType
    {
        /// <summary>
        /// The parameter is the request body: its name is the content type and its value the text.
        /// </summary>
        RequestBody
    }

    /// <summary>
    /// One call to a REST endpoint: a resource path relative to the client's base address, the
    /// query parameters and an optional body.
    /// </summary>
    public class RestRequest
    {
        public string Resource { get; private set; }
        public Method Method { get; private set; }
        public string ContentType { get; private set; }
        public string Body { get; private set; }

        private readonly List<KeyValuePair<string, string>> _query = new List<KeyValuePair<string, string>>();

        public RestRequest(string resource, Method method)
        {
            Resource = resource;
            Method = method;
        }

        public void AddParameter(string name, object value, ParameterType type)
        {
            ContentType = name;
            Body = value == null ? null : value.ToString();
        }

        /// <summary>
        /// A null value is sent as an empty one.
        /// </summary>
        public void AddQueryParameter(string name, string value)
        {
            _query.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
        }

        /// <summary>
        /// The resource with its escaped query string, e.g.
        /// "/editor/levels?levelNo=3&amp;type=master".
        /// </summary>
        public string GetPathAndQuery()
        {
            if (_query.Count == 0)
            {
                return Resource;
            }
            var parts = new List<string>();
            foreach (var pair in _query)
            {
                parts.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            }
            return Resource + (Resource.Contains("?") ? "&" : "?") + string.Join("&", parts);
        }
    }
}
