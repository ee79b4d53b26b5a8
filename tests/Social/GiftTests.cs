/*
 * Tests friends and life gifts between players on separate devices that share one server. It
 * covers how the friends tab orders friends around the player by level, the rule of one gift per
 * friend per period, accepting gifts only up to the missing lives, answering life requests, and
 * announcing a gift that arrives during play.
 */
using System;
using System.Linq;
using Backend;
using FluxCore;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Social
{
    public class GiftTests : SocialTest
    {
        [Fact]
        public void FriendsAreRankedByLevelWithThePlayer()
        {
            // Alice is made last, so she is the one playing when the tasks popup opens.
            Players(("bob", 7), ("carol", 3), ("alice", 5));
            global::Host.Program.Run("press Hud/TasksButton");
            EngineLoop.RunSeconds(2);
            // The player taps the friends tab.
            global::Host.Program.Run("press FriendsToggle");
            EngineLoop.Frames(2);
            var tab = Popup.GetActivePopup<TasksPopup>().GetComponentInChildren<FriendsTab>();
            var rows = Field<ScrollRect>(tab, "ScrollList").content.GetComponentsInChildren<TaskFriendItem>();
            // Each row reads name then level, sorted from the highest level down with alice placed
            // among her friends: bob 7, alice 5, carol 3.
            Assert.Equal(new[] { "bob 7", "alice 5", "carol 3" }, rows.Select(r => string.Join(" ", r.GetComponentsInChildren<Text>().Where(t => t.name is "Label" or "FriendLevel").Select(t => t.text))));
            Assert.Equal(new[] { false, true, false }, rows.Select(r => Field<bool>(r, "_self")));
        }

        [Fact]
        public void AGiftGoesToEachFriendOncePerGiftingPeriod()
        {
            Players(("bob", 1), ("carol", 1), ("alice", 1));
            // Every friend is selected at first.
            EngineLoop.Click(Field<Button>(OpenLifeRequest(true), "SendButton").gameObject);
            EngineLoop.Frames(2);
            Assert.True(Field<GameObject>(OpenLifeRequest(true), "AllSentContainer").activeSelf);

            // The sent list is saved for the period.
            StartAs("alice", "alice");
            // A further gift to bob in the same period is not delivered: bob later holds just two
            // gifts from alice, one for each period.
            Assert.Empty(Gifts.GetGiftSendableFriends());
            Gifts.SendGift("bob");

            // The next period starts again, also while the game runs.
            GameServer.SetTimeOffset(TimeSpan.FromDays(1));
            EngineLoop.RunSeconds(11);
            Assert.Equal(2, Gifts.GetGiftSendableFriends().Count);
            Gifts.SendGift("bob");

            StartAs("bob", "bob");
            // Bob's inbox holds two gift messages, while GetGiftMessages lists a single entry,
            // from alice.
            Assert.Equal(2, Get<MessageManager>().GetMessages(FluxMessageType.GIFT).Count);
            Assert.Equal(new[] { "alice" }, Gifts.GetGiftMessages().Select(m => m.senderId));
        }

        [Fact]
        public void AcceptingGiftsStopsAtTheMissingLivesAndRequestsAreAnswered()
        {
            Players(("alice", 1), ("bob", 1), ("carol", 1), ("dave", 1));
            foreach (var friend in new[] { "bob", "carol", "dave" })
            {
                StartAs(friend, friend);
                Gifts.SendGift("alice");
            }

            // The device is still dave's from the loop, so it is dave who asks his friends for
            // lives.
            EngineLoop.Click(Field<Button>(OpenLifeRequest(false), "AskButton").gameObject);
            StartAs("alice", "alice");
            // Spending two lives makes room for two of the three waiting gifts.
            Get<LifeManager>().SpendLife(2, 0);
            // The HUD marks the waiting gifts; its gift button opens the tasks popup on the inbox.
            Assert.True(Get<BadgeManager>().HasBadge("taskpopup.inbox"));
            global::Host.Program.Run("press GiftNotificationButton");
            EngineLoop.Frames(2);
            var inbox = Popup.GetActivePopup<TasksPopup>().GetComponentInChildren<InboxTab>();
            Assert.False(Get<BadgeManager>().HasBadge("taskpopup.inbox"));
            var received = Field<Transform>(inbox, "ListItemParent").GetComponentInChildren<InboxItemLifeReceived>();
            EngineLoop.Click(Field<Button>(received, "AcceptButton").gameObject);
            EngineLoop.RunSeconds(3);
            // One accept fills lives up to five and leaves the third gift waiting. Accepting again
            // with full lives opens LifeFullPopup.
            Assert.Equal(5, Get<LifeManager>().GetLife());
            Assert.Single(Gifts.GetGiftMessages());
            EngineLoop.Click(Field<Button>(received, "AcceptButton").gameObject);
            Assert.True(Popup.IsOpen<LifeFullPopup>());

            var request = Field<Transform>(inbox, "ListItemParent").GetComponentInChildren<InboxItemLifeRequest>();
            // Sending from dave's request row gives dave a gift from alice.
            EngineLoop.Click(Field<Button>(request, "SendButton").gameObject);
            StartAs("dave", "dave");
            Assert.Equal(new[] { "alice" }, Gifts.GetGiftMessages().Select(m => m.senderId));
        }

        [Fact]
        public void AGiftArrivingWhileThePlayerPlaysIsAnnounced()
        {
            Players(("alice", 1), ("bob", 1));
            Gifts.SendGift("alice");
            // The server delivers bob's gift only once alice is playing.
            var delivered = GameServer.GetInbox("alice").Single();
            GameServer.DeleteMessage("alice", delivered.Id);
            StartAs("alice", "alice");
            Assert.Null(global::Host.Display.Find("Hud/GiftNotificationButton"));
            Assert.False(Get<BadgeManager>().HasBadge("taskpopup.inbox"));

            // The HUD shows its gift button and marks the inbox.
            GameServer.PostMessage(delivered.SenderId, "alice", delivered.Body);
            EngineLoop.RunSeconds(11);
            Assert.NotNull(global::Host.Display.Find("Hud/GiftNotificationButton"));
            Assert.True(Get<BadgeManager>().HasBadge("taskpopup.inbox"));
            Assert.Equal(1, Gifts.GetTotalGiftMessageCount());
        }
    }
}
