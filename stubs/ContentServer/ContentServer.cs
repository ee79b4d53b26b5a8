// Stand-in for the content server of the editor tools: levels, cutscenes and generic contents kept
// as JSON files in a folder
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    /// <summary>
    /// Answers on http://127.0.0.1:{port}/ the requests of the editor tools: GET
    /// {collection}?field=value (list, filtered by item fields), GET {collection}/{id}, POST
    /// {collection} (create, 201), PUT {collection}/{id}, DELETE {collection}/{id}; for
    /// /api/contents an item is found by its type and itemId (body of PUT, query of DELETE).
    /// Replies are {"error":false,"message":…,"data":…}; a missing item gives 404, a body that is
    /// not JSON 400, a second content with the same type and itemId 409.
    /// </summary>
    public sealed class ContentServer : IDisposable
    {
        private static readonly string[] Collections = { "/editor/levels", "/editor/cutscenes", "/api/contents" };

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private readonly object _lock = new object();

        /// <summary>
        /// Base address, e.g. "http://127.0.0.1:40123".
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Starts on the given port, or on a free loopback port when port is 0.
        /// </summary>
        public ContentServer(string folder, int port = 0)
        {
            _folder = folder;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose() => _listener.Close();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                int status;
                JObject reply;
                lock (_lock)
                {
                    try { status = Handle(context.Request, out reply); }
                    catch (JsonException e) { status = 400; reply = Reply(true, e.Message, null); }
                    catch (Exception e) { status = 500; reply = Reply(true, e.Message, null); }
                }
                var bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private int Handle(HttpListenerRequest request, out JObject reply)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var collection = Collections.FirstOrDefault(c => path == c || path.StartsWith(c + "/"));
            int id = 0;
            if (collection == null || path != collection && !int.TryParse(path.Substring(collection.Length + 1), out id))
            {
                reply = Reply(true, "No such endpoint: " + path, null);
                return 404;
            }
            var dir = Path.Combine(_folder, collection.Substring(collection.LastIndexOf('/') + 1));
            Directory.CreateDirectory(dir);
            var items = Directory.GetFiles(dir, "*.json").Select(f => JObject.Parse(File.ReadAllText(f))).OrderBy(i => (int)i["id"]).ToList();
            var query = request.QueryString;
            var body = ReadBody(request);
            List<JObject> found;
            if (id > 0)
            {
                found = items.Where(i => (int)i["id"] == id).ToList();
            }
            else if (request.HttpMethod == "PUT")
            {
                if (collection != "/api/contents")
                {
                    reply = Reply(true, "PUT goes to " + collection + "/{id}", null);
                    return 405;
                }
                // A content is replaced by its type and itemId.
                var content = JObject.Parse(body);
                found = items.Where(i => Same(i, content, "type") && Same(i, content, "itemId")).ToList();
            }
            else
            {
                found = items.Where(i => query.AllKeys.All(k => k != null && i[k] != null && i[k].ToString() == query[k])).ToList();
            }

            switch (request.HttpMethod)
            {
                case "GET":
                    if (id == 0)
                    {
                        reply = Reply(false, "", new JArray(found));
                        return 200;
                    }
                    break;
                case "POST":
                    if (path == collection)
                    {
                        var item = JObject.Parse(body);
                        if (collection == "/api/contents" && items.Any(i => Same(i, item, "type") && Same(i, item, "itemId")))
                        {
                            reply = Reply(true, "Content exists", null);
                            return 409;
                        }
                        item["id"] = items.Count == 0 ? 1 : items.Max(i => (int)i["id"]) + 1;
                        Save(dir, item);
                        reply = Reply(false, "Created", item);
                        return 201;
                    }
                    reply = Reply(true, "POST goes to " + collection, null);
                    return 405;
                case "PUT":
                    if (found.Count > 0)
                    {
                        var item = JObject.Parse(body);
                        item["id"] = found[0]["id"];
                        Save(dir, item);
                        reply = Reply(false, "Updated", item);
                        return 200;
                    }
                    break;
                case "DELETE":
                    if (found.Count > 0)
                    {
                        found.ForEach(i => File.Delete(Path.Combine(dir, (int)i["id"] + ".json")));
                        reply = Reply(false, "Deleted", found[0]);
                        return 200;
                    }
                    break;
                default:
                    reply = Reply(true, "Method not allowed", null);
                    return 405;
            }
            if (found.Count == 0)
            {
                reply = Reply(true, "Not found", null);
                return 404;
            }
            reply = Reply(false, "", found[0]);
            return 200;
        }

        private static bool Same(JObject a, JObject b, string field) => (string)a[field] == (string)b[field];

        private static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static void Save(string dir, JObject item) => File.WriteAllText(Path.Combine(dir, (int)item["id"] + ".json"), item.ToString());

        private static JObject Reply(bool error, string message, JToken data) =>
            new JObject { ["error"] = error, ["message"] = message, ["data"] = data };
    }
}
