/*
 * Keeps a life display in sync with the life manager, refreshing on start and whenever the
 * inventory manager raises its process event. Each refresh shows either an infinite-life image or
 * a numeric count. The countdown then targets the end of limitless mode or the next life gain, or
 * the label shows a full key when no life can be gained.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.localization.ui;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;


public class LevelSuccessHud : MonoBehaviour
{
	[Inject]
	private InventoryManager _inventoryManager;

	[Inject]
	private LifeManager _lifeManager;

	[SerializeField]
	private Image InfiniteImage;

	[SerializeField]
	private Text Life;

	[SerializeField]
	private TimeDifferenceUI Time;

	/// <summary>
	/// Localized label on the same object as the countdown; it is fetched in Start before the first
	/// refresh, which DisplayLifeGain relies on.
	/// </summary>
	private LocalizedLabelUI timeLabel;


	private void Start()
	{
		_inventoryManager.OnInventoryProcess += UpdateInventoryProcess;

		timeLabel = Time.gameObject.GetComponent<LocalizedLabelUI>();

		// The first refresh runs directly; the handler's optional exchange argument defaults to
		// null and is not read.
		UpdateInventoryProcess();
	}

	private void OnDestroy()
	{
		if (_inventoryManager != null) 
        {
			_inventoryManager.OnInventoryProcess -= UpdateInventoryProcess;
		}
	}


	private void UpdateInventoryProcess(ExchangeData exchange = null)
	{
		InfiniteImage.gameObject.SetActive(_lifeManager.IsLimitless);
		Life.gameObject.SetActive(!_lifeManager.IsLimitless);

		Life.text = _lifeManager.GetLife().ToString();

		DisplayLifeGain();
	}


	private void DisplayLifeGain()
    {
        if (_lifeManager.IsLimitless)
        {
            timeLabel.SetLocalizationTextKey("cooldown");

            int remainingTime = _lifeManager.GetLimitlessRemainTime();

            Time.SetCountdown(remainingTime, 0.5f);
        }
        else
        {
            // Zero gainable lives means the count is at its cap, so the label switches to the full
            // key and no countdown starts.
            if (_lifeManager.GetMaxGainAmount() == 0)
            {
                timeLabel.SetLocalizationTextKey("full");
            }
            else
            {
                timeLabel.SetLocalizationTextKey("cooldown");

                int remainingTime = _lifeManager.GetNextUpdateRemainingTime();

                Time.SetCountdown(remainingTime, 0.5f);
            }
        }
    }
}
