/*
 * Displays one group of received life gifts with sender avatars, a count and a singular or plural
 * message, and lets the player accept as many as the life limit allows. Accepting commits one
 * free-life exchange per taken gift. A coroutine then flies a life tween per exchange, submitting
 * and removing each exchange when its tween finishes. Exchanges still pending when the object is
 * destroyed are submitted in OnDestroy. If gifts remain, the button is re-enabled for the rest;
 * otherwise the item destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.exchangeManager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using FluxCore;

public class InboxItemLifeReceived : MonoBehaviour
{
    [Inject] private ExchangeManager _exchangeManager;
    [Inject] private LifeManager _lifeManager;
    [Inject] private PopupManager _popupManager;

    [SerializeField] protected Text CountLabel;
    [SerializeField] protected SocialFriendNameLabel MessageLabel;
    [SerializeField] protected Button AcceptButton;
    [SerializeField] protected Transform AvatarContainer;

    [Header("Prefabs")]
    [SerializeField] protected SocialFriendAvatar AvatarPrefab;
    [SerializeField] protected GameObject LifeTweenPrefab;

    private List<FluxCore.DataGenerator.FluxMessageInfo> _giftMessages;
    /// <summary>
    /// Maps each gift message to its avatar so the avatar can be destroyed when that gift is taken.
    /// </summary>
    private Dictionary<FluxCore.DataGenerator.FluxMessageInfo, SocialFriendAvatar> _socialFriendAvatars = new Dictionary<FluxCore.DataGenerator.FluxMessageInfo, SocialFriendAvatar>();
    /// <summary>
    /// Exchanges committed but not yet submitted; entries are removed as their tweens finish.
    /// </summary>
    private List<ExchangeData> _exchanges = new List<ExchangeData>();
    [SerializeField] public float TweenInterval = 0.2f;
    [SerializeField] public float TweenDuration = 1f;

    protected void Start()
    {
        AcceptButton.onClick.AddListener(OnAcceptButtonClicked);
    }

    private void OnAcceptButtonClicked()
    {
        // Limitless lives, or no room to gain any, shows the full-lives popup instead of accepting
        // anything.
        if (_lifeManager.IsLimitless || _lifeManager.GetMaxGainAmount() <= 0)
        {
            _popupManager.Show<LifeFullPopup>();
            return;
        }
        // Disabling the button blocks repeat clicks while the animation runs.
        AcceptButton.enabled = false;
        // Example: 7 gifts with room for 3 lives takes the first 3.
        var takeCount = Mathf.Min(_giftMessages.Count, _lifeManager.GetMaxGainAmount());
        for (int i = 0; i < takeCount; i++)
        {
            SocialInteractionManager.Instance.AcceptGift(_giftMessages[i]);
            
            var exchangeData = new ExchangeData(ExchangeType.Currency, (int) CurrencyType.FreeLife, 1);
            _exchanges.Add(exchangeData);
            _exchangeManager.CommitExchange(exchangeData);
        }
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        var remainingGift = _exchanges.Count;
        var takenCount = _exchanges.Count;
        // Walks backward so that RemoveAt(index) in each completion never shifts the positions of
        // exchanges still waiting on their tweens.
        for (int i = _exchanges.Count - 1; i >= 0; i--)
        {
            var lifeTween = Instantiate(LifeTweenPrefab, transform);
            var index = i;
            // With 7 gifts and 3 taken, i = 2, 1, 0 gives 7 - 1 = 6, then 5, then 4 for the label.
            remainingGift = _giftMessages.Count - (takenCount - index);
            CountLabel.text = remainingGift.ToString();
            Destroy(_socialFriendAvatars[_giftMessages[index]].gameObject);
            lifeTween.transform.DOJumpVertical(DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position, 1f, 1, TweenDuration).OnComplete(() =>
            {
                _exchangeManager.SubmitExchange(_exchanges[index]);
                _exchanges.RemoveAt(index);
                Destroy(lifeTween.gameObject);
            });
            yield return new WaitForSeconds(TweenInterval);
        }
        // Waits one tween duration so the last tween can finish before deciding what to do next.
        yield return new WaitForSeconds(TweenDuration);
        if (remainingGift > 0)
        {
            // Drops the taken gifts so the next click starts from the first gift not yet taken.
            _giftMessages = _giftMessages.Skip(takenCount).ToList();
            AcceptButton.enabled = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        // Submits any exchange whose tween had not completed.
        _exchanges.ForEach(e => _exchangeManager.SubmitExchange(e));
    }
    
    /// <summary>
    /// Expects a non-empty list, because the first message's avatar supplies the name shown in the
    /// message label.
    /// </summary>
    public void SetData(List<FluxCore.DataGenerator.FluxMessageInfo> giftMessages)
    {
        _giftMessages = giftMessages;
        foreach (var giftMessage in giftMessages)
        {
            var friendInfo = FluxCore.SingletonComponent<FluxCore.Social.FriendManager>.Instance.GetFriend(giftMessage.senderId);
            var socialFriendAvatar = Instantiate(AvatarPrefab, AvatarContainer);
            socialFriendAvatar.SetData(friendInfo);
            _socialFriendAvatars.Add(giftMessage, socialFriendAvatar);
        }
        CountLabel.text = _giftMessages.Count.ToString();
        MessageLabel.SetData(_socialFriendAvatars[_giftMessages[0]].GetData());
        MessageLabel.SetTranslationKey(_giftMessages.Count == 1 ? "ui.popup.tasks.tab.inbox.received.label.singular" : "ui.popup.tasks.tab.inbox.received.label.plural");
    }
    
    [ContextMenu("TestTween")]
    private void DebugTestTween()
    {
        for (int i = 0; i < 5; i++)
        {
            var exchangeData = new ExchangeData(ExchangeType.Currency, (int) CurrencyType.FreeLife, 1);
            _exchangeManager.CommitExchange(exchangeData);
            _exchanges.Add(exchangeData);
        }
        StartCoroutine(DebugPlayAnimation());
    }
    
    public IEnumerator DebugPlayAnimation()
    {
        var tweens = new List<GameObject>();
        for (int i = _exchanges.Count - 1; i >= 0; i--)
        {
            var lifeTween = Instantiate(LifeTweenPrefab, transform);
            var index = i;
            lifeTween.transform.DOJumpVertical(DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position, 1f, 1, TweenDuration).OnComplete(() =>
            {
                _exchangeManager.SubmitExchange(_exchanges[index]);
                _exchanges.RemoveAt(index);
                Destroy(lifeTween.gameObject);
            });
            yield return new WaitForSeconds(TweenInterval);
        }
        yield return new WaitForSeconds(TweenDuration);
        gameObject.SetActive(false);
    }
}
