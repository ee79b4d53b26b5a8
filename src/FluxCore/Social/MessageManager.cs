/*
 * Keeps a local list of the player's inbox messages in step with the server and posts new ones.
 * StartMessageSync starts one coroutine that, every SyncPeriod seconds, first resends the deletes
 * queued by RemoveMessage and then reads the inbox, turning each unseen body into a
 * FluxMessageInfo through Read. _messages, _removed and _pendingDeletes are the shared state: an
 * id in either of the first two is skipped at later reads, so each message reaches the subscribers
 * at most once. Every server call waits for its answer through Send on the social client channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Backend;
using com.calnero.managers;
using Core.Client;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;

namespace FluxCore.Social
{
    /// <summary>
    /// Messages between players through the server's inboxes. StartMessageSync reads the player's
    /// inbox now and then every SyncPeriod seconds; the manager is ready after the first read. New
    /// messages reach the subscribers (IMessageSubscriber) in one batch per read.
    /// </summary>
    public class MessageManager : BaseManager<MessageManager>
    {
        /// <summary>
        /// Counted in real time, so a paused or scaled game clock does not slow the reads.
        /// </summary>
        private const float SyncPeriod = 10f;

        /// <summary>
        /// A message as the server carries it.
        /// </summary>
        private class Envelope
        {
            /// <summary>
            /// Read uses this to pick the class of Message: GIFT gives FluxGiftMessage, every other
            /// type gives FluxGiftRequestMessage.
            /// </summary>
            public FluxMessageType Type;
            public JObject Message;
        }

        [Inject] private FluxManager _fluxManager;

        /// <summary>
        /// Messages read and not removed, in order of arrival; GetMessages filters this list.
        /// </summary>
        private readonly List<FluxMessageInfo> _messages = new List<FluxMessageInfo>();
        /// <summary>
        /// Ids of messages used up here: not listed again; deleted on the server when asked.
        /// </summary>
        private readonly HashSet<string> _removed = new HashSet<string>();
        /// <summary>
        /// Ids whose delete failed in RemoveMessage; Sync sends them again until the server accepts
        /// them.
        /// </summary>
        private readonly List<string> _pendingDeletes = new List<string>();
        private Coroutine _sync;

        protected override bool IsUseAssetLoader => false;

        /// <summary>
        /// Ready once StartMessageSync has read the inbox.
        /// </summary>
        protected override IEnumerator InitializeManager()
        {
            yield break;
        }

        public void StartMessageSync()
        {
            // Only one sync loop runs; later calls do nothing.
            if (_sync == null)
            {
                _sync = StartCoroutine(SyncRoutine());
            }
        }

        private IEnumerator SyncRoutine()
        {
            while (true)
            {
                Sync();
                // Called after every Sync, even one whose read failed, so readiness does not wait
                // for a successful answer.
                SetManagerReady();
                yield return new WaitForSecondsRealtime(SyncPeriod);
            }
        }

        private void Sync()
        {
            var self = _fluxManager.GetFluxAppUID();
            List<ServerMessage> inbox;
            try
            {
                // Walks a copy because ids leave the list inside the loop. An id is dropped only
                // after its delete succeeds; a failure jumps to the catch, leaving it and the
                // later ids queued and skipping this inbox read.
                foreach (var id in _pendingDeletes.ToList())
                {
                    Send(() => GameServer.DeleteMessage(self, id));
                    _pendingDeletes.Remove(id);
                }

                inbox = Send(() => GameServer.GetInbox(self));
            }
            catch (ApiException e)
            {
                LogManager.sendLogWarningEvent("Inbox not read: " + e.Message, LogPriority.High, nameof(MessageManager), nameof(StartMessageSync));
                return;
            }

            var arrived = new List<FluxMessageInfo>();
            // Where runs lazily, so a message added to _messages in this loop already filters a
            // repeat of its id later in the same inbox.
            foreach (var serverMessage in inbox.Where(m => !_removed.Contains(m.Id) && _messages.All(k => k.Id != m.Id)))
            {
                var message = Read(serverMessage);
                // An unreadable message is not kept, so it is read and logged again at each sync.
                if (message != null)
                {
                    _messages.Add(message);
                    arrived.Add(message);
                }
            }

            if (arrived.Count > 0)
            {
                // A copy of the subscribers is walked, so one joining or leaving in its callback
                // does not disturb the loop.
                foreach (var subscriber in Subscribers.OfType<IMessageSubscriber>().ToList())
                {
                    subscriber.MessageArrived(arrived);
                }
            }
        }

        private static FluxMessageInfo Read(ServerMessage serverMessage)
        {
            try
            {
                // A body of JSON null gives a null envelope, and a missing Message a null JObject;
                // both end in the NullReferenceException caught below.
                var envelope = JsonConvert.DeserializeObject<Envelope>(serverMessage.Body);
                var content = envelope.Type == FluxMessageType.GIFT
                    ? (FluxMessageBase)envelope.Message.ToObject<FluxGiftMessage>()
                    : envelope.Message.ToObject<FluxGiftRequestMessage>();
                return new FluxMessageInfo { Id = serverMessage.Id, senderId = serverMessage.SenderId, MessageType = envelope.Type, Message = content };
            }
            catch (Exception e) when (e is JsonException || e is NullReferenceException)
            {
                LogManager.sendLogErrorEvent("Unreadable message " + serverMessage.Id + ": " + e.Message, LogPriority.High, nameof(MessageManager), nameof(Read));
                return null;
            }
        }

        /// <summary>
        /// The valid messages of type, oldest first.
        /// </summary>
        public List<FluxMessageInfo> GetMessages(FluxMessageType type)
        {
            return _messages.Where(m => m.MessageType == type && m.State == MessageState.VALID).ToList();
        }

        /// <summary>
        /// Posts message into receiverId's inbox; callback gets the server's message id, or the
        /// ApiException.
        /// </summary>
        public void SendMessage(FluxMessageBase message, string receiverId, FluxMessageType type, Action<object> callback)
        {
            var body = JsonConvert.SerializeObject(new Envelope { Type = type, Message = JObject.FromObject(message) });
            object result;
            try
            {
                // MessageSent fires only after the post succeeds; result becomes the new message's
                // id.
                result = Send(() => GameServer.PostMessage(_fluxManager.GetFluxAppUID(), receiverId, body)).Id;
                foreach (var subscriber in Subscribers.OfType<IMessageSubscriber>().ToList())
                {
                    subscriber.MessageSent(message, receiverId, type);
                }
            }
            catch (ApiException e)
            {
                LogManager.sendLogWarningEvent("Message not sent to " + receiverId + ": " + e.Message, LogPriority.High, nameof(MessageManager), nameof(SendMessage));
                result = e;
            }

            callback?.Invoke(result);
        }

        /// <summary>
        /// Drops the message here; with sync also from the server's inbox (now, or at the next
        /// read).
        /// </summary>
        public void RemoveMessage(FluxMessageInfo message, bool sync)
        {
            // The id goes into _removed before any server call, so the message stays hidden even
            // if its delete fails.
            _messages.Remove(message);
            _removed.Add(message.Id);
            if (!sync)
            {
                return;
            }

            try
            {
                Send(() => GameServer.DeleteMessage(_fluxManager.GetFluxAppUID(), message.Id));
            }
            catch (ApiException)
            {
                _pendingDeletes.Add(message.Id);
            }
        }

        private T Send<T>(Func<T> request)
        {
            return _fluxManager.client.Send(FluxCoreClients.FluxSocialClient, request);
        }
    }
}
