/*
 * Displays one entry summarising all incoming life requests: a count, a singular or plural message
 * naming the first known sender, and avatars for up to DisplayAvatarCount known senders. Pressing
 * send accepts every request in one call and removes the entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using FluxCore.Social;
using FluxCore.DataGenerator;

public class InboxItemLifeRequest : MonoBehaviour
{
    [SerializeField] protected Text CountLabel;
    [SerializeField] protected SocialFriendNameLabel MessageLabel;
    [SerializeField] protected Button SendButton;
    [SerializeField] protected Transform AvatarContainer;
    [SerializeField] protected int DisplayAvatarCount;

    [Header("Prefabs")]
    [SerializeField] protected SocialFriendAvatar AvatarPrefab;
    
    private List<FluxMessageInfo> _giftRequestMessages;
    private List<FriendInfo> _giftFriendInfos;

    protected void Start()
    {
        SendButton.onClick.AddListener(OnSendButtonClicked);
    }

    private void OnSendButtonClicked()
    {
        SocialInteractionManager.Instance.AcceptAllGiftRequests(_giftRequestMessages);
        Destroy(gameObject);
    }

    public void SetData(List<FluxMessageInfo> giftRequestMessages)
    {
        _giftRequestMessages = giftRequestMessages;
        // Senders the friend manager cannot resolve are dropped, so the avatar and name lists can
        // be shorter than the message count.
        _giftFriendInfos = _giftRequestMessages.Select(g => FluxCore.SingletonComponent<FluxCore.Social.FriendManager>.Instance.GetFriend(g.senderId))
            .Where(f => f != null).ToList();
        // The count and the singular or plural key use every message, including ones from unknown
        // senders.
        CountLabel.text = _giftRequestMessages.Count.ToString();
        if (_giftFriendInfos.Count > 0)
        {
            MessageLabel.SetData(_giftFriendInfos[0]);
        }
        MessageLabel.SetTranslationKey(_giftRequestMessages.Count == 1 ? "ui.popup.tasks.tab.inbox.request.label.singular" : "ui.popup.tasks.tab.inbox.request.label.plural");
        // Example: DisplayAvatarCount 3 with 5 known senders shows 3 avatars; with 2 known senders
        // it shows 2.
        var displayAvatarCount = Mathf.Min(DisplayAvatarCount, _giftFriendInfos.Count);
        for (int i = 0; i < displayAvatarCount; i++)
        {
            var friendInfo = _giftFriendInfos[i];
            var socialFriendAvatar = Instantiate(AvatarPrefab, AvatarContainer);
            socialFriendAvatar.SetData(friendInfo);
        }
    }
}
