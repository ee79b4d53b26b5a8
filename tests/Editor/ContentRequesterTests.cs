using System.Collections.Generic;
using System.Linq;
using Match3;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Editor
{
    public class ContentRequesterTests : ContentTest
    {
        // ED5: a level saved through the level requester is listed by its number and type, read
        // back by id, and updated in place.
        [Fact]
        public void LevelIsSavedListedReadBackAndUpdated()
        {
            var requester = new LevelApiRequester();
            var data = new LevelData { width = 2, height = 1, moveLimit = 15 };
            data.targets.Add(new TargetData(TargetType.Color1, 15));
            Level saved = null, read = null;
            List<Level> listed = null;
            requester.Create("418", "master", "g1", "ann", "easy", data, l => saved = l);
            Assert.True(WaitFor(() => saved != null));

            requester.Read("418", "master", null, null, null, l => listed = l);
            Assert.True(WaitFor(() => listed != null));
            Assert.Equal(saved.id, listed.Single().id);
            requester.Read(saved.id, l => read = l);
            Assert.True(WaitFor(() => read != null));
            Assert.Equal("level418", read.name);
            Assert.Equal(TargetType.Color1, read.data.targets.Single().type);

            read.data.moveLimit = 20;
            Level updated = null;
            requester.Update(read.id, read, l => updated = l);
            Assert.True(WaitFor(() => updated != null));
            read = null;
            requester.Read(saved.id, l => read = l);
            Assert.True(WaitFor(() => read != null));
            Assert.Equal(20, read.data.moveLimit);
        }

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
