using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class BadgeTests : ServicesTest
    {
        private static Badge MakeBadge(string key)
        {
            var prefab = EngineLoop.CreatePrefab("Badge", typeof(Badge));
            typeof(Badge).GetField("BadgeName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(prefab.GetComponent<Badge>(), key);
            return Object.Instantiate(prefab).GetComponent<Badge>();
        }

        [Fact]
        public void BadgeFollowsItsKeyAndStaysUntilCleared()
        {
            Start();
            var todo = MakeBadge("taskpopup.todo");
            var inbox = MakeBadge("taskpopup.inbox");
            EngineLoop.Frame();
            Assert.False(todo.gameObject.activeSelf);

            Get<BadgeManager>().AddBadge("taskpopup.todo");
            Assert.True(todo.gameObject.activeSelf);
            Assert.False(inbox.gameObject.activeSelf);

            // The unlock that added it is not replayed as new after a restart: the badge itself is kept.
            Start(restart: true);
            todo = MakeBadge("taskpopup.todo");
            EngineLoop.Frame();
            Assert.True(todo.gameObject.activeSelf);

            Get<BadgeManager>().ClearBadge("taskpopup.todo");
            Assert.False(todo.gameObject.activeSelf);
        }
    }
}
