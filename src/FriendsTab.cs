/*
 * Shows either a not-connected panel or a friend list built from the Facebook social API, and
 * rebuilds the view on every successful login. The player's own entry is built from common data
 * and own social data, merged with the loaded friends, and the whole list is sorted by level,
 * highest first. If no Facebook API is available, both panels stay hidden and no login handler is
 * attached.
 */
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using FluxCore.Social.Facebook;
using FluxCore.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class FriendsTab : BaseTab {

    [Inject] private FriendManager _friendManager;
    [Inject] private SocialApiManager _socialApiManager;

    [SerializeField] private GameObject NotConnectedArea;
    [SerializeField] private ScrollRect ScrollList = null;
    [SerializeField] private TaskFriendItem TaskFriendItemPrefab = null;

    private SocialApi _socialApi;

    private void Start()
    {
        _socialApi = _socialApiManager.getSocialApi(VendorType.Facebook);
        if (_socialApi == null)
        {
            NotConnectedArea.gameObject.SetActive(false);
            ScrollList.gameObject.SetActive(false);
            return;
        }

        // Subscribes before the first UpdateState so a later login refreshes the view; OnDestroy
        // removes the handler.
        _socialApi.OnLoginSuccess += UpdateState;
        UpdateState();
    }

    private void UpdateState()
    {
        NotConnectedArea.gameObject.SetActive(false);
        ScrollList.gameObject.SetActive(false);

        // An inactive API and one that needs reconnection both count as not connected.
        if (!_socialApi.IsActive || _socialApi.isReconnectNeeded)
        {
            NotConnectedArea.SetActive(true);
        }
        else
        {
            ScrollList.gameObject.SetActive(true);

            var friends = new List<FriendInfo>();

            var commonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
            var selfSocialData = ((_socialApiManager.getSocialApi(VendorType.Facebook) as FacebookApi)).selfSocialData;
            var self = new FriendInfo(SingletonComponent<FluxManager>.Instance.GetFluxAppUID(), commonData, selfSocialData);
            friends.Add(self);
            friends.AddRange(_friendManager.LoadAllFriends());

            foreach (var friend in friends.OrderByDescending(f => f.CommonData.Level))
            {
                var taskFriendsItem = Instantiate(TaskFriendItemPrefab, ScrollList.content);
                // The second argument flags the player's own entry, matched by reference to self.
                taskFriendsItem.Init(friend, friend == self);
            }
        }
    }

    private void OnDestroy()
    {
        if (_socialApi != null)
            _socialApi.OnLoginSuccess -= UpdateState;
    }
}
