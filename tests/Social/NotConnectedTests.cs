using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Social
{
    public class NotConnectedTests : SocialTest
    {
        [Fact]
        public void WithNobodySignedInTheFriendsTabShowsTheNotConnectedView()
        {
            StartAs("alice");
            var tab = Show<FriendsTab>();
            Assert.True(Field<GameObject>(tab, "NotConnectedArea").activeSelf);
            Assert.False(Field<ScrollRect>(tab, "ScrollList").gameObject.activeSelf);

        }

        static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
    }
}
