/*
 * Tracks the daily exchange of life gifts between friends: which friends the player has sent gifts
 * or gift requests to, and which senders' gifts the player has accepted. Initialization waits for
 * the friend, message and configuration managers. It then loads the saved data through a
 * TmpCounterHelper tied to the gifting period and subscribes to the message manager. Incoming GIFT
 * and GIFTREQUEST messages then raise argument-less events to registered subscribers. The inbox
 * queries filter pending messages by sender against the stored id lists and the current friend
 * list. The accept methods remove messages and record ids, the send methods record ids and call
 * Save, and SaveFluxData hands the data to the helper.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using FluxCore.Social;
using Zenject;
using System.Linq;
using com.calnero.managers;
using Core.Client;

public class SocialInteractionManager : BaseManager<SocialInteractionManager>, IMessageSubscriber
{
    /// <summary>
    /// Values are cast to int to build outgoing messages and to match incoming ones; Life is the
    /// only member, so its value 0 is the only gift type sent or accepted.
    /// </summary>
    public enum GiftTypes
    {
        Life
    }

    /// <summary>
    /// These events carry no data and are fired only by this class; handlers are attached through
    /// AddDelegate, so a subscriber must query the message lists itself.
    /// </summary>
    private event System.Action GiftReceived;
    private event System.Action GiftAccepted;
    private event System.Action GiftRequestReceived;
    private event System.Action GiftRequestAccepted;

    [Inject]
    private GameConfigurationManager _gameConfigurationManager;

    [Inject]
    private FriendManager _friendManager;

    [Inject]
    private MessageManager _messageManager;

    /// <summary>
    /// Key under which the helper stores and loads the gifting data.
    /// </summary>
    private const string TMPDATA_SYNCER_GIFTING = "gifts";

    /// <summary>
    /// Length of one gifting period in seconds, read from the GiftingPeriod setting and falling
    /// back to 86400, which is one day.
    /// </summary>
    private int _giftRewardPeriodTotalSeconds;
    /// <summary>
    /// Built with the period length and a callback that calls ResetData on the current data object.
    /// </summary>
    private TmpCounterHelper _giftCounterHelper;

    /// <summary>
    /// InitializeManager reads configuration and Subscribe registers with the message manager, so
    /// all three dependencies must be ready first.
    /// </summary>
    protected override bool CanInitialize()
    {
        return base.CanInitialize() &&
            _friendManager.IsReady() &&
            _messageManager.IsReady() &&
            _gameConfigurationManager.IsReady();
    }

    /// <summary>
    /// Holds the three id lists this class reads and writes: giftSentList, giftReqestSentList and
    /// giftReceivedList.
    /// </summary>
    private SocialInteractionData _socialInteractionData;

    protected override IEnumerator InitializeManager()
    {
        _giftRewardPeriodTotalSeconds = _gameConfigurationManager.GetIntConfiguration("GiftingPeriod", 24 * 60 * 60);

        bool giftLoadEnd = false;

        // An empty object is created before loading, so the reset callback and all queries have
        // data even if the load fails; on error this empty object stays in use.
        _socialInteractionData = new SocialInteractionData();
        _giftCounterHelper = new TmpCounterHelper(
            this,
            _giftRewardPeriodTotalSeconds,
            TMPDATA_SYNCER_GIFTING,
            () => { _socialInteractionData.ResetData(); }
        );
        // On success the loaded object replaces the empty one; the error callback only ends the
        // wait.
        _giftCounterHelper.Load<SocialInteractionData>(
            sData =>
            {
                _socialInteractionData = sData;
                giftLoadEnd = true;
            },
            (ApiException error) =>
            {
                giftLoadEnd = true;
            });

        // The coroutine blocks until either load callback fires; if neither fires, the manager
        // never becomes ready.
        yield return new WaitUntil(() => giftLoadEnd);

        Subscribe();
        SetManagerReady();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // CancelSubscription checks the message manager for null before removing itself.
        CancelSubscription();
    }
    #region ISubscriberManager

    /// <summary>
    /// A subscriber may implement either interface or both, and each matching interface gets both
    /// of its handlers attached; adding the same subscriber twice makes each handler run twice per
    /// event.
    /// </summary>
    public override void AddDelegate(ISubscriber subscriber)
    {
        var giftSubscriber = subscriber as IGiftSubscriber;
        if (giftSubscriber != null)
        {
            GiftReceived += giftSubscriber.GiftReceived;
            GiftAccepted += giftSubscriber.GiftAccepted;
        }

        var giftRequestSubscriber = subscriber as IGiftRequestSubscriber;
        if (giftRequestSubscriber != null)
        {
            GiftRequestReceived += giftRequestSubscriber.GiftRequestReceived;
            GiftRequestAccepted += giftRequestSubscriber.GiftRequestAccepted;
        }
    }

    /// <summary>
    /// Mirrors AddDelegate; removing a handler that was never added leaves the event unchanged, as
    /// C# delegate removal does.
    /// </summary>
    public override void RemoveDelegate(ISubscriber subscriber)
    {
        var giftSubscriber = subscriber as IGiftSubscriber;
        if (giftSubscriber != null)
        {
            GiftReceived -= giftSubscriber.GiftReceived;
            GiftAccepted -= giftSubscriber.GiftAccepted;
        }

        var giftRequestSubscriber = subscriber as IGiftRequestSubscriber;
        if (giftRequestSubscriber != null)
        {
            GiftRequestReceived -= giftRequestSubscriber.GiftRequestReceived;
            GiftRequestAccepted -= giftRequestSubscriber.GiftRequestAccepted;
        }
    }

    #endregion

    /// <summary>
    /// isImmediate is not consulted; every call passes the current data to the helper, and the
    /// completion callback only logs.
    /// </summary>
    protected override void SaveFluxData(bool isImmediate)
    {
        _giftCounterHelper.SetData(
            _socialInteractionData,
            res => { LogManager.sendLogEvent("Gifting Synced"); }
        );
    }

    /// <summary>
    /// Calls ResetData on the current data and then saves it.
    /// </summary>
    public void ResetGiftTempData()
    {
        _socialInteractionData.ResetData();
        Save();       
    } 

    public void Subscribe()
    {
        _messageManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        if (_messageManager != null)
        {
            _messageManager.RemoveDelegate(this);
        }
    }

    /// <summary>
    /// Only checks whether any message of each type is in the batch, so each event fires at most
    /// once per batch whatever the message count.
    /// </summary>
    public void MessageArrived(List<FluxMessageInfo> messageList)
    {
        var giftReceivedList = messageList.Any(m => (m.MessageType == FluxMessageType.GIFT));
        if (giftReceivedList && GiftReceived != null)
        {
            GiftReceived();
        }

        var giftRequestReceivedList = messageList.Any(m => (m.MessageType == FluxMessageType.GIFTREQUEST));
        if (giftRequestReceivedList && GiftRequestReceived != null)
        {
            GiftRequestReceived();
        }
    }

    public void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType messageType)
    {
    }

    /// <summary>
    /// Both lists hold at most one message per sender, so this counts senders rather than raw
    /// messages.
    /// </summary>
    public int GetTotalGiftMessageCount()
    {
        return GetGiftMessages().Count + GetGiftRequestMessages().Count;
    }

    // Gift
    public List<FluxMessageInfo> GetGiftMessages()
    {
        var giftMessages = _messageManager.GetMessages(FluxMessageType.GIFT);
        var giftMessagesList = new List<FluxMessageInfo>();
        // GroupBy keeps the first message from each sender. Two gifts from A and one from B yield
        // two entries. If a sender's first message is not a FluxGiftMessage, that sender is
        // skipped below even when a later message is one.
        giftMessages = giftMessages.GroupBy(m => m.senderId).Select(r => r.FirstOrDefault()).ToList();
       
        foreach (var msg in giftMessages)
        {
            var giftMessage = msg.Message as FluxGiftMessage;
            if (giftMessage == null)
            {
                continue;
            }

            if (giftMessage.GiftType == (int)GiftTypes.Life)
            {
                // Senders whose gift was accepted in this period stay hidden until the data is
                // reset.
                if (!_socialInteractionData.giftReceivedList.Contains(msg.senderId))
                {
                    giftMessagesList.Add(msg);
                }
            }
        }

        // Senders who are no longer friends are dropped, since GetFriend returns null for them.
        return giftMessagesList.Where(m => _friendManager.GetFriend(m.senderId) != null).ToList();
    }

    /// <summary>
    /// Returns false for a null message, a non-GIFT type, a payload that is not a FluxGiftMessage,
    /// or a non-Life gift. On success the message is invalidated and removed, the sender is
    /// recorded so GetGiftMessages hides them, and GiftAccepted fires. This method does not call
    /// Save itself.
    /// </summary>
    public bool AcceptGift(FluxMessageInfo message)
    {
        if (message == null)
        {
            LogManager.sendLogErrorEvent("AcceptGift message is null");
            return false;
        }

        if (message.MessageType == FluxMessageType.GIFT)
        {
            var giftMessage = message.Message as FluxGiftMessage;
            if (giftMessage == null)
            {
                return false;
            }
            if (giftMessage.GiftType == (int)GiftTypes.Life)
            {
                message.ChangeState(MessageState.INVALID);
                _messageManager.RemoveMessage(message, true);

                _socialInteractionData.giftReceivedList.Add(message.senderId);

                if (GiftAccepted != null)
                {
                    GiftAccepted();
                }
                return true;
            }
        }
        return false;
    }

    public int SendGiftCount()
    {
        return _socialInteractionData.giftSentList.Count;
    }

    public bool HasGiftSend(string toFriend)
    {
        return _socialInteractionData.giftSentList.Contains(toFriend);
    }

    /// <summary>
    /// Friends not yet sent a gift in this period, checked through HasGiftSend.
    /// </summary>
    public List<FriendInfo> GetGiftSendableFriends()
    {
        var friendList = _friendManager.LoadAllFriends().Where(f => !HasGiftSend(f.Id)).ToList();
        return friendList;
    }

    /// <summary>
    /// Each friend goes through the duplicate check in SendGift, with sendNotification true and no
    /// callback.
    /// </summary>
    public void SendGiftToAll(List<FriendInfo> friendList)
    {
        foreach (var friend in friendList)
        {
            SendGift(friend, true);
        }
    }

    /// <summary>
    /// The friend is looked up by id, and the FriendInfo overload reads its Id.
    /// </summary>
    public void SendGift(string friendId, bool sendNotification = true, System.Action<object> callback = null)
    {
        SendGift(_friendManager.GetFriend(friendId), sendNotification, callback);
    }

    /// <summary>
    /// Only one gift per friend per period: once the id is in giftSentList, later calls do nothing.
    /// Otherwise the message is sent, the id is recorded and the data is saved, in that order.
    /// </summary>
    public void SendGift(FriendInfo toFriend, bool sendNotification = true, System.Action<object> callback = null)
    {
        var friendId = toFriend.Id;
        if (!HasGiftSend(friendId))
        {
            var message = new FluxGiftMessage(friendId, (int)GiftTypes.Life, 0);
            _messageManager.SendMessage(message, friendId, FluxMessageType.GIFT, callback);
            _socialInteractionData.giftSentList.Add(friendId);
            Save();
        }
        else
        {
        }
    }

    public int RequestedGiftCount()
    {
        return _socialInteractionData.giftReqestSentList.Count;
    }

    /// <summary>
    /// Same filter as GetGiftSendableFriends, but checked against the list of requests already
    /// sent.
    /// </summary>
    public List<FriendInfo> GetGiftAskableFriends()
    {
        var friendList = _friendManager.LoadAllFriends().Where(f => !((_socialInteractionData.giftReqestSentList.Contains(f.Id)))).ToList();
        return friendList;
    }

    public bool HasGiftRequested(string toFriend)
    {
        return _socialInteractionData.giftReqestSentList.Contains(toFriend);
    }

    public void SendGiftRequestToAll(List<FriendInfo> friendList)
    {
        foreach (var friend in friendList)
        {
            SendGiftRequest(friend);
        }
    }

    public void SendGiftRequest(string friendId, bool sendNotification = true, System.Action<object> callback = null)
    {
        SendGiftRequest(_friendManager.GetFriend(friendId), sendNotification, callback);
    }

    /// <summary>
    /// Same one-per-period rule as SendGift, tracked in giftReqestSentList.
    /// </summary>
    public void SendGiftRequest(FriendInfo toFriend, bool sendNotification = true, System.Action<object> callback = null)
    {
        var friendId = toFriend.Id;
        if (!HasGiftRequested(friendId))
        {
            var message = new FluxGiftRequestMessage(friendId, (int)GiftTypes.Life, 0);
            _messageManager.SendMessage(message, friendId, FluxMessageType.GIFTREQUEST, callback);
            _socialInteractionData.giftReqestSentList.Add(friendId);
            Save();
        }
        else
        {
        }
    }

    // Gift Request
    public List<FluxMessageInfo> GetGiftRequestMessages()
    {
        var giftRequestMessages = _messageManager.GetMessages(FluxMessageType.GIFTREQUEST);
        var giftRequestMessagesList = new List<FluxMessageInfo>();
        // Keeps only the first request from each sender, as GetGiftMessages does for gifts.
        giftRequestMessages = giftRequestMessages.GroupBy(m => m.senderId).Select(r => r.FirstOrDefault()).ToList();
        
        foreach (var msg in giftRequestMessages)
        {
            var giftMessage = msg.Message as FluxGiftRequestMessage;
            if (giftMessage == null)
            {
                continue;
            }
            if (giftMessage.GiftType == (int)GiftTypes.Life)
            {
                // Requests from friends already sent a gift in this period are hidden.
                if (!HasGiftSend(msg.senderId))
                {
                    giftRequestMessagesList.Add(msg);
                }
            }
        }

        return giftRequestMessagesList.Where(m => _friendManager.GetFriend(m.senderId) != null).ToList();
    }

    /// <summary>
    /// Each message is accepted on its own; false results are ignored and processing continues.
    /// </summary>
    public void AcceptAllGiftRequests(List<FluxMessageInfo> giftRequestMessages)
    {
        foreach (var message in giftRequestMessages)
        {
            AcceptGiftRequest(message);
        }
    }

    /// <summary>
    /// Uses the same rejection rules as AcceptGift. On success it answers the request through
    /// SendGift(string), which sends, records and saves only if no gift went to that sender this
    /// period. It then fires GiftRequestAccepted.
    /// </summary>
    public bool AcceptGiftRequest(FluxMessageInfo message)
    {
        if(message == null)
        {
            LogManager.sendLogErrorEvent("AcceptGiftRequest message is null");
            return false;
        }

        if (message.MessageType == FluxMessageType.GIFTREQUEST)
        {
            var giftMessage = message.Message as FluxGiftRequestMessage;
            if (giftMessage == null)
            {
                return false;
            }

            if (giftMessage.GiftType == (int)GiftTypes.Life)
            {
                message.ChangeState(MessageState.INVALID);
                _messageManager.RemoveMessage(message, true);

                SendGift(message.senderId);

                if (GiftRequestAccepted != null)
                {
                    GiftRequestAccepted();
                }

                return true;
            }
        }
        return false;
    }
}
