/*
 * With no account signed in, checks that the friends tab, the inbox tab and the life request popup
 * each show their not-connected area instead of their list. It also checks that connecting from
 * the popup's button switches the popup to its no-friends view and takes the inbox out of its
 * not-connected view.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Social
{
    public class NotConnectedTests : SocialTest
    {
        [Fact]
        public void WithNobodySignedInTheSocialViewsOfferToConnect()
        {
            StartAs("alice");
            var friends = Show<FriendsTab>();
            Assert.True(Field<GameObject>(friends, "NotConnectedArea").activeSelf);
            Assert.False(Field<ScrollRect>(friends, "ScrollList").gameObject.activeSelf);
            var inbox = Show<InboxTab>();
            Assert.True(Field<GameObject>(inbox, "NotConnectedContainer").activeSelf);
            Assert.False(Field<GameObject>(inbox, "ListContainer").activeSelf);

            Popup.Show<LifeRequestPopup>(new LifeRequestPopupData("LifeRequestPopup", true));
            var popup = Opened<LifeRequestPopup>();
            var connect = Field<VendorConnectionButton>(popup, "ConnectButton");
            // The vendor is set before the frame that starts the button, so it connects as the
            // Facebook game vendor.
            connect.vendor = VendorType.FacebookGame;
            EngineLoop.Frame();
            Assert.True(Field<GameObject>(popup, "NotConnectedContainer").activeSelf);

            // Connecting from the popup rebuilds it: alice has no friends yet.
            SignInAs("alice");
            EngineLoop.Click(Field<Button>(connect, "ConnectButton").gameObject);
            EngineLoop.Frames(3);
            Assert.False(Field<GameObject>(popup, "NotConnectedContainer").activeSelf);
            Assert.True(Field<GameObject>(popup, "NoFriendContainer").activeSelf);
            Assert.False(Field<GameObject>(inbox, "NotConnectedContainer").activeSelf);
        }
    }
}
