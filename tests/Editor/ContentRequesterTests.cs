using System.Collections.Generic;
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
            var requester = new ContentApiRequester<List<int>>();
            string reply = null;
            requester.Create("weights", "spring", new List<int> { 1, 2 }, r => reply = r);
            Assert.True(WaitFor(() => reply != null));

            requester.Update("weights", "spring", new List<int> { 3 }, r => reply = r);
            reply = null;
            Assert.True(WaitFor(() => reply != null));
            requester.Read("weights", "spring", r => reply = r);
            reply = null;
            Assert.True(WaitFor(() => reply != null));
            var item = (JObject)JObject.Parse(reply)["data"][0];
            Assert.Equal("spring", (string)item["itemId"]);
            Assert.Equal(new[] { 3 }, item["data"].ToObject<int[]>());

            requester.Delete("weights", "spring", r => reply = r);
            reply = null;
            Assert.True(WaitFor(() => reply != null));
            requester.Read("weights", null, r => reply = r);
            reply = null;
            Assert.True(WaitFor(() => reply != null));
            Assert.Empty(JObject.Parse(reply)["data"]);
        }

        // C12: a cutscene sent to the server is found by name, as the test canvas looks it up; an
        // error status (update of a cutscene the server does not hold) reaches the error callback.
        [Fact]
        public void CutsceneIsFoundByNameAndAnErrorStatusReachesTheErrorCallback()
        {
            var requester = new CutsceneApiRequester();
            CutsceneData created = null, found = null;
            string error = null;
            requester.Create(new CutsceneData(0, "intro-test"), c => created = c, e => error = e);
            Assert.True(WaitFor(() => created != null));
            Assert.True(created.id > 0);

            requester.Read("name", "intro-test", c => found = c, e => error = e);
            Assert.True(WaitFor(() => found != null));
            Assert.Equal(created.id, found.id);

            requester.Update(new CutsceneData(created.id + 1000, "missing"), c => found = null, e => error = e);
            Assert.True(WaitFor(() => error != null));
            Assert.Contains("Not found", error);
        }
    }
}
