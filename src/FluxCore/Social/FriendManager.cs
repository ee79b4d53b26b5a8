/*
 * Friends are kept in one map keyed by server user id. Initialization hooks every social API's
 * OnLoginSuccess to Load and loads the vendors already active, and LoadAllFriends runs Load again
 * for each active vendor. Load fetches each linked user's saved sections on the social channel,
 * then updates or creates the FriendInfo. IFriendVendorSubscriber subscribers are told only when
 * some friend got data from that vendor for the first time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Backend;
using com.calnero.managers;
using Core.Client;
using UnityEngine;
using Zenject;

namespace FluxCore.Social
{
    /// <summary>
    /// The player's friends: the other players linked to the accounts of the connected vendors,
    /// with their saved "Common" data. Read when a vendor connects and again on each
    /// LoadAllFriends; kept when the server cannot be reached. Subscribers
    /// (IFriendVendorSubscriber) hear when friends get a vendor's data.
    /// </summary>
    public class FriendManager : BaseManager<FriendManager>
    {
        [Inject] private FluxManager _fluxManager;
        [Inject] private SocialApiManager _socialApiManager;

        private readonly Dictionary<string, FriendInfo> _friends = new Dictionary<string, FriendInfo>();

        protected override bool IsUseAssetLoader => false;

        protected override bool CanInitialize()
        {
            // InitializeManager walks Apis, so the social manager has to be injected and ready
            // first.
            return base.CanInitialize() && _socialApiManager != null && _socialApiManager.IsReady();
        }

        protected override IEnumerator InitializeManager()
        {
            foreach (var api in _socialApiManager.Apis)
            {
                var vendorApi = api;
                // Later logins of this vendor read its friends again, while vendors already active
                // are read right away below.
                vendorApi.OnLoginSuccess += () => Load(vendorApi);
                if (vendorApi.IsActive)
                {
                    Load(vendorApi);
                }
            }

            // Load is synchronous, so the manager is marked ready only after active vendors were
            // read or failed.
            SetManagerReady();
            yield break;
        }

        /// <summary>
        /// Reads the friends of the connected vendors again and returns them all.
        /// </summary>
        public List<FriendInfo> LoadAllFriends()
        {
            foreach (var api in _socialApiManager.Apis.Where(a => a.IsActive))
            {
                Load(api);
            }

            // Friends read earlier stay in the map, so the list can hold friends whose vendor is
            // now inactive.
            return _friends.Values.ToList();
        }

        public FriendInfo GetFriend(string id)
        {
            FriendInfo friend;
            // A null id returns null instead of reaching the dictionary lookup.
            return id != null && _friends.TryGetValue(id, out friend) ? friend : null;
        }

        private void Load(SocialApi api)
        {
            var added = false;
            try
            {
                // The player's own server id is skipped, so the player never lists themselves.
                var self = _fluxManager.GetFluxAppUID();
                foreach (var link in _socialApiManager.GetLinkedUsers(api.VendorType).Where(l => l.Key != self))
                {
                    // One request per linked user; an ApiException stops this vendor's remaining
                    // links, but friends already updated keep their changes.
                    var sections = _fluxManager.client.Send(FluxCoreClients.FluxSocialClient, () => GameServer.GetSections(link.Key));
                    var common = SocialApiManager.ReadSection<FluxCommonData>(sections, "Common");
                    FriendInfo friend;
                    if (_friends.TryGetValue(link.Key, out friend))
                    {
                        friend.CommonData = common;
                        // Common data is replaced on each read. A friend read again from the same
                        // vendor gives false here, so no notification follows.
                        added |= friend.SetFriendSocialData(api.GetSocialData(link.Value));
                    }
                    else
                    {
                        _friends[link.Key] = new FriendInfo(link.Key, common, api.GetSocialData(link.Value));
                        added = true;
                    }
                }
            }
            catch (ApiException e)
            {
                // The failure is only logged at High priority, and subscribers are still told if
                // any friend was added before it.
                LogManager.sendLogWarningEvent("Friends not read: " + e.Message, LogPriority.High, nameof(FriendManager), nameof(LoadAllFriends));
            }

            if (added)
            {
                // A copy of the list is taken first, so subscriber changes made during a callback
                // do not touch this loop.
                foreach (var subscriber in Subscribers.OfType<IFriendVendorSubscriber>().ToList())
                {
                    subscriber.FriendVendorAdded(api.VendorType);
                }
            }
        }
    }
}
