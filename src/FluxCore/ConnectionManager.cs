/*
 * Polls the device network and a server ping on a coroutine that starts a frame after enabling and
 * repeats at least every second of real time. Subscribers are kept in a list. Network changes go
 * to IConnectionSubscriber members, with one delayed LateConnectionLoss per loss. Server results
 * go to IBaseConnectionSubscriber members, and only when reachability changes. A non-zero error
 * from the server counts as reached but reports OnUnknownError.
 */
using System.Collections;
using System.Collections.Generic;
using Backend;
using Core.Client;
using UnityEngine;
using Zenject;

namespace FluxCore
{
    /// <summary>
    /// Checks the device network and the game server every ConnectionCheckPeriod seconds and tells
    /// its subscribers: IConnectionSubscriber about the network (LateConnectionLoss once it stays
    /// lost for the subscriber's delay), IBaseConnectionSubscriber about the server.
    /// </summary>
    public class ConnectionManager : SingletonComponent<ConnectionManager>
    {
        /// <summary>
        /// State for each subscriber; LateLossSent limits LateConnectionLoss to one call per
        /// network change.
        /// </summary>
        private class Subscription
        {
            public ISubscriber Subscriber;
            public float Delay;
            public bool LateLossSent;
        }

        [Inject] private FluxManager _fluxManager;

        /// <summary>
        /// Seconds between two checks.
        /// </summary>
        public int ConnectionCheckPeriod { get; set; } = 5;

        private readonly List<Subscription> _subscriptions = new List<Subscription>();
        /// <summary>
        /// Null until the first check, so that check always counts as a change and tells each
        /// IConnectionSubscriber the current state.
        /// </summary>
        private NetworkReachability? _network;
        /// <summary>
        /// Set on every change of reachability, not only a loss; the late-loss delay is measured
        /// from the check that saw the change.
        /// </summary>
        private float _networkLostAt;
        /// <summary>
        /// Null until the first ping, so the first result is always treated as a change.
        /// </summary>
        private bool? _serverReached;

        public void AddDelegate(ISubscriber subscriber, float delay)
        {
            // A subscriber added twice keeps its first delay.
            if (_subscriptions.Exists(s => s.Subscriber == subscriber))
            {
                return;
            }

            _subscriptions.Add(new Subscription { Subscriber = subscriber, Delay = delay });
        }

        public void RemoveDelegate(ISubscriber subscriber)
        {
            _subscriptions.RemoveAll(s => s.Subscriber == subscriber);
        }

        private void OnEnable()
        {
            StartCoroutine(CheckPeriodically());
        }

        private IEnumerator CheckPeriodically()
        {
            // As FluxManager's first call: on a later frame, after the objects made with this one
            // (the loading screen that listens for a lost connection) have started.
            yield return null;
            while (true)
            {
                CheckNetwork();
                CheckServer();
                // A period below 1 still waits 1 second. Real time is used, so pausing through
                // timeScale does not stop the checks.
                yield return new WaitForSecondsRealtime(Mathf.Max(1, ConnectionCheckPeriod));
            }
        }

        private void CheckNetwork()
        {
            var network = Application.internetReachability;
            if (network != _network)
            {
                _network = network;
                _networkLostAt = Time.realtimeSinceStartup;
                // Iterates a copy so callbacks can add or remove subscribers.
                foreach (var subscription in _subscriptions.ToArray())
                {
                    subscription.LateLossSent = false;
                    var subscriber = subscription.Subscriber as IConnectionSubscriber;
                    if (subscriber == null) continue;
                    if (network == NetworkReachability.NotReachable) subscriber.OnConnectionLoss();
                    else if (network == NetworkReachability.ReachableViaLocalAreaNetwork) subscriber.OnConnectToLocal();
                    else subscriber.OnConnectToMobil();
                }
            }

            if (network != NetworkReachability.NotReachable)
            {
                return;
            }

            foreach (var subscription in _subscriptions.ToArray())
            {
                var subscriber = subscription.Subscriber as IConnectionSubscriber;
                // Example with a period of 5 and a delay of 12: the loss is seen at t=0, the
                // checks at 5 and 10 fall short, and the check at 15 sends it. A delay of 0 sends
                // it with OnConnectionLoss.
                if (subscriber != null && !subscription.LateLossSent && Time.realtimeSinceStartup - _networkLostAt >= subscription.Delay)
                {
                    subscription.LateLossSent = true;
                    subscriber.LateConnectionLoss();
                }
            }
        }

        private void CheckServer()
        {
            // Without an injected FluxManager, a fresh client pings and no session check follows.
            var client = _fluxManager != null ? _fluxManager.client : new FluxCoreClient();
            bool reached;
            try
            {
                client.Send(FluxCoreClients.FluxUserClient, () => GameServer.Ping());
                reached = true;
                if (_fluxManager != null)
                {
                    _fluxManager.CheckSession();
                }
            }
            catch (ApiException e)
            {
                // Error code 0 means the server was not reached. Any other code is an answer from
                // the server, so it counts as reached.
                reached = e.ErrorCode != 0;
                if (reached)
                {
                    Notify(s => s.OnUnknownError());
                }
            }

            if (reached != _serverReached)
            {
                // On the first result, an unreachable server reports a loss, but a reachable one
                // reports no restore.
                var first = _serverReached == null;
                _serverReached = reached;
                if (!reached) Notify(s => s.OnFluxConnectionLoss());
                else if (!first) Notify(s => s.OnFluxConnectionRestored());
            }
        }

        /// <summary>
        /// The first activation of the player could not reach the server.
        /// </summary>
        public void NotifyInitConnectionFail()
        {
            Notify(s => s.OnFluxInitConnectionFail());
        }

        private void Notify(System.Action<IBaseConnectionSubscriber> call)
        {
            foreach (var subscription in _subscriptions.ToArray())
            {
                var subscriber = subscription.Subscriber as IBaseConnectionSubscriber;
                if (subscriber != null)
                {
                    call(subscriber);
                }
            }
        }
    }
}
