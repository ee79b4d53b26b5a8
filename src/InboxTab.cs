/*
 * Fills the inbox with one life-request entry and one life-received entry per group of five gifts,
 * and chooses between the not-connected, empty and list views. It needs the Facebook social API;
 * without it an error is logged and every view is hidden. Each successful login reruns
 * UpdateState, and the handler is removed on destroy.
 */
using FluxCore.DataGenerator;
using FluxCore.Social;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Zenject;

public class InboxTab : BaseTab
{
    [Inject] private FriendManager _friendManager;
    [Inject] private SocialApiManager _socialApiManager;
    [Inject] private SocialInteractionManager _socialInteractionManager;
    [Inject] private BadgeManager _badgeManager;

    [SerializeField] protected Transform ListItemParent;

    [Header("Container")]
    [SerializeField] protected GameObject EmptyContainer;
    [SerializeField] protected GameObject NotConnectedContainer;
    [SerializeField] protected GameObject ListContainer;

    [Header("Prefabs")]
    [SerializeField] protected InboxItemLifeRequest LifeRequestPrefab;
    [SerializeField] protected InboxItemLifeReceived LifeReceivedPrefab;

    SocialApi _socialApi;

    protected void Start()
    {
        _socialApi = _socialApiManager.getSocialApi(VendorType.Facebook);
        if (_socialApi == null)
        {
            LogManager.sendLogErrorEvent("Facebook is disabled!!!");

            NotConnectedContainer.SetActive(false);
            EmptyContainer.SetActive(false);
            ListContainer.SetActive(false);
            
            return;
        }

        _socialApi.OnLoginSuccess += UpdateState;

        // The inbox badge is cleared only when the API exists.
        _badgeManager.ClearBadge("taskpopup.inbox");

        UpdateState();
    }

    private void OnDestroy()
    {
        if (_socialApi != null)
        {
            _socialApi.OnLoginSuccess -= UpdateState;
        }
    }

    private void LoadGiftRequests(List<FluxMessageInfo> giftRequests)
    {
        if (giftRequests.Count == 0)
        {
            return;
        }
        
        var inboxItemLifeRequest = Instantiate(LifeRequestPrefab, ListItemParent);
        inboxItemLifeRequest.SetData(giftRequests);
    }

    private void LoadGifts(List<FluxMessageInfo> gifts)
    {
        if (gifts.Count == 0)
        {
            return;
        }

        // The key selector captures the counter, so each gift gets the next index. Dividing by 5
        // puts gifts 0-4 in group 0, 5-9 in group 1, and so on; for example, 12 gifts give groups
        // of 5, 5 and 2.
        var index = 0;
        var chunks = gifts.GroupBy(g => index++ / 5);
        foreach (var chunk in chunks)
        {
            var inboxItemLifeReceived = Instantiate(LifeReceivedPrefab, ListItemParent);
            inboxItemLifeReceived.SetData(chunk.ToList());
        }
    }

    private void UpdateState()
    {
        // All three views are hidden first so that exactly one is turned on below.
        EmptyContainer.SetActive(false);
        NotConnectedContainer.SetActive(false);
        ListContainer.SetActive(false);

        if (!_socialApi.IsActive || _socialApi.isReconnectNeeded)
        {
            NotConnectedContainer.SetActive(true);
        }
        else if (_friendManager.LoadAllFriends().Count == 0)
        {
            EmptyContainer.SetActive(true);
        }
        else
        {
            var giftRequests = _socialInteractionManager.GetGiftRequestMessages();
            var gifts = _socialInteractionManager.GetGiftMessages();

            LoadGiftRequests(giftRequests);
            LoadGifts(gifts);

            // Emptiness is judged from the children under the list parent after both loaders have
            // run.
            var isEmpty = ListItemParent.childCount == 0;
            EmptyContainer.SetActive(isEmpty);
            ListContainer.SetActive(!isEmpty);
        }
    }
}
