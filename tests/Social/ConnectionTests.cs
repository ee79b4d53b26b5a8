/*
 * Exercises the Facebook connection button against a shared game server: connecting without a
 * signed-in account, the one-time gold on the first connect, log-out and reconnect, the automatic
 * login on the next start, switching to another player's cloud save, and refusal of a second
 * account or a banned one.
 */
using com.calnero.managers.inventoryManager;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Social
{
    public class ConnectionTests : SocialTest
    {
        [Fact]
        public void FirstConnectGivesGoldOnceAndLogoutOffersReconnect()
        {
            StartAs("alice");
            var button = Connect();
            // Nobody is signed in yet, so connecting fails and the button still offers Connect.
            Assert.True(Popup.IsOpen<ConnectionFailPopup>());
            Assert.True(Field<Button>(button, "ConnectButton").gameObject.activeSelf);
            Popup.Hide<ConnectionFailPopup>();

            SignInAs("alice");
            var coins = Get<InventoryManager>().GetValue(ExchangeType.Score, ScoreType.Coin);
            EngineLoop.Click(Field<Button>(button, "ConnectButton").gameObject);
            Assert.True(GameObject.Find("LoadingPanel(Clone)").activeSelf);
            EngineLoop.Frames(3);
            Assert.True(Facebook.IsActive);
            Assert.True(Field<Button>(button, "ConnectedButton").gameObject.activeSelf);
            // The first connect adds exactly 1000 coins to what the player had.
            Assert.Equal(coins + 1000, Get<InventoryManager>().GetValue(ExchangeType.Score, ScoreType.Coin));

            EngineLoop.Click(Field<Button>(button, "ConnectedButton").gameObject);
            Assert.True(Field<Button>(button, "ReconnectButton").gameObject.activeSelf);
            EngineLoop.Click(Field<Button>(button, "ReconnectButton").gameObject);
            EngineLoop.Frames(3);
            Assert.True(Field<Button>(button, "ConnectedButton").gameObject.activeSelf);
            // Reconnecting after a log-out pays nothing again, so the coins stay at the first
            // total.
            Assert.Equal(coins + 1000, Get<InventoryManager>().GetValue(ExchangeType.Score, ScoreType.Coin));

            // The next start logs the linked account in again by itself.
            StartAs("alice", "alice");
            Assert.True(Facebook.IsActive);
        }

        [Fact]
        public void AccountOfAnotherPlayerSwitchesToItAfterTheChoiceAndARestart()
        {
            StartAs("alice", "alice");
            Connect();
            // Six seconds give alice's data, her connect gold included, time to be on the server
            // when newbie's device reads it later.
            EngineLoop.RunSeconds(6);
            // A new player on a fresh device signs in with alice's account, so connecting finds
            // the cloud save of another player.
            StartAs("newbie", "alice");
            Connect();
            var selection = Opened<DataSelectionPopup>();
            EngineLoop.Frame();
            // Both sides show level and gold: the cloud holds alice's first-connect gold.
            Assert.Equal("1000", Field<Text>(selection, "RemoteCoin").text);
            Assert.Equal("0", Field<Text>(selection, "LocalCoin").text);
            Field<Toggle>(selection, "RemoteToggle").isOn = true;
            EngineLoop.Click(Field<Button>(selection, "ChooseButton").gameObject);
            EngineLoop.Frame();
            var confirm = Opened<ConfirmationPopup>();
            EngineLoop.Frame();
            EngineLoop.Click(confirm.twoButtonModeAccept.gameObject);
            EngineLoop.Frames(2);

            // After confirming, sending data is switched off and the device's stored user id
            // becomes alice's. A second popup then asks to restart, and accepting it quits.
            Assert.False(Get<DataManager>().enableSendData);
            Assert.Equal("alice", PlayerPrefs.GetString("FluxAppUserID"));
            var restart = Opened<ConfirmationPopup>();
            EngineLoop.Frame();
            EngineLoop.Click(restart.oneButtonModeAccept.gameObject);
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void ANewAccountOnALinkedPlayerCannotCreateAnotherAndABannedPlayerCannotConnect()
        {
            StartAs("alice", "alice");
            Connect();
            Facebook.LogOut();
            SignInAs("alice2");
            Connect();
            // A player already linked cannot link a second Facebook account, so the cannotcreate
            // popup appears and the session stays inactive.
            Assert.EndsWith("cannotcreate.title", ((ConfirmationPopupData)Popup.GetActivePopup<ConfirmationPopup>().Data).Title);
            Assert.False(Facebook.IsActive);
            Popup.Hide<ConfirmationPopup>();

            // Marking alice banned on the server makes even her own account fail to connect.
            Backend.GameServer.SetTmpData("alice", "banned", bool.TrueString);
            SignInAs("alice");
            Connect();
            Assert.EndsWith("banned.title", ((ConfirmationPopupData)Popup.GetActivePopup<ConfirmationPopup>().Data).Title);
            Assert.False(Facebook.IsActive);
        }
    }
}
