/*
 * Slides a coin counter in from above and keeps it in step with inventory changes. The owner sets
 * inventoryManager and popupManager, then calls Init, which subscribes to OnInventoryProcess, and
 * then Show. Hide slides the counter back up and reports when it is done, and OnDestroy drops the
 * subscription.
 */
using System;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoosterShopHud : MonoBehaviour
{
    public InventoryManager inventoryManager;
    public PopupManager popupManager;
    public RectTransform rectTransform;
    
    public Text Coin;

    public void Init()
    {
        inventoryManager.OnInventoryProcess += UpdateInventoryProcess;

        UpdateInventoryProcess();

        rectTransform.anchoredPosition = new Vector2(0, 150);
    }

    /// <summary>
    /// The default null argument lets Init call this directly as well as through the event. It
    /// always shows the Instant coin value.
    /// </summary>
    void UpdateInventoryProcess(ExchangeData exchange = null)
    {
        Coin.text = inventoryManager.GetValue(ExchangeType.Coin, ScoreType.Instant).ToString();
    }

    public void CoinButtonClick()
    {
        popupManager.Show<BankPopup>();
    }

    public void Show()
    {
        rectTransform.anchoredPosition = new Vector2(0, 150);
        
        var sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOAnchorPosY(0f, 0.1f));
    }

    public void Hide(Action onComplete = null)
    {
        rectTransform.anchoredPosition = new Vector2(0, 0);
        
        var sequence = DOTween.Sequence();
        sequence.Append(rectTransform.DOAnchorPosY(150f, 0.1f));
        sequence.OnComplete(() =>
        {
            onComplete?.Invoke();
        });
    }
    

    private void OnDestroy()
    {
        inventoryManager.OnInventoryProcess -= UpdateInventoryProcess;
    }
}
