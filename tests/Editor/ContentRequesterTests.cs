/*
 * Exercises the content API requesters against the server that CONTENT_SERVER_URL names. Each
 * request is asynchronous, so every reply or error is awaited with WaitFor before the test goes
 * on. The tests cover a full create, read, update and delete cycle, a server error status, and a
 * server that cannot be reached.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Editor
{
    public class ContentRequesterTests : ContentTest
    {
        // ED6: the generic content API keeps an envelope {type, itemId, data} per type and name.
        [Fact]
        public void ContentIsCreatedReadUpdatedAndDeleted()
        {
            // Payloads are typed as List<int>, and each reply arrives as raw JSON text.
            var requester = new ContentApiRequester<List<int>>();
            string reply = null;
            requester.Create("weights", "spring", new List<int> { 1, 2 }, r => reply = r);
            Assert.True(WaitFor(() => reply != null));

            requester.Update("weights", "spring", new List<int> { 3 }, r => reply = r);
            // Cleared after the call is made, which works because replies arrive only in the later
            // frames that WaitFor runs.
            reply = null;
            Assert.True(WaitFor(() => reply != null));
            requester.Read("weights", "spring", r => reply = r);
            reply = null;
            Assert.True(WaitFor(() => reply != null));
            // Read answers with a data array of envelopes, and the first one holds the item under
            // its name.
            var item = (JObject)JObject.Parse(reply)["data"][0];
            Assert.Equal("spring", (string)item["itemId"]);
            Assert.Equal(new[] { 3 }, item["data"].ToObject<int[]>());

            requester.Delete("weights", "spring", r => reply = r);
            reply = null;
            Assert.True(WaitFor(() => reply != null));
            // A null name reads every item of the type, so after the delete the list is empty.
            requester.Read("weights", null, r => reply = r);
            reply = null;
            Assert.True(WaitFor(() => reply != null));
            Assert.Empty(JObject.Parse(reply)["data"]);
        }

        // C12, ED5: an error status (update of a cutscene the server does not hold) reaches the error
        // callback with the server's answer, and so does a server that can't be reached.
        [Fact]
        public void AnErrorStatusReachesTheErrorCallback()
        {
            string error = null;
            // The success callback fails the test, and the error callback must receive the
            // server's "Not found" reply.
            new CutsceneApiRequester().Update(new CutsceneData(999999, "missing"), c => Assert.Fail("no such cutscene"), e => error = e);
            Assert.True(WaitFor(() => error != null));
            Assert.Contains("Not found", error);

            // Port 0 takes a free loopback port; Stop then releases it, leaving a URL with nothing
            // listening.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var url = Environment.GetEnvironmentVariable("CONTENT_SERVER_URL");
            Environment.SetEnvironmentVariable("CONTENT_SERVER_URL", "http://localhost:" + ((IPEndPoint)closed.LocalEndpoint).Port);
            closed.Stop();
            var levels = new ContentLevelHelper();
            // Restored right after the helper is built, so later tests reach the running server
            // again.
            Environment.SetEnvironmentVariable("CONTENT_SERVER_URL", url);
            error = null;
            // With nothing listening, only the error callback may fire.
            levels.Get(l => Assert.Fail("no server"), e => error = e);
            Assert.True(WaitFor(() => error != null));
        }
    }
}
