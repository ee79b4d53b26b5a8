/*
 * Drives the main-scene heads-up display: it shows level, star, coin and life values, turns button
 * clicks into popups, and stays current through manager callbacks. Start wires the buttons, fills
 * every value once, then calls Subscribe, and OnDestroy undoes those registrations through
 * CancelSubscription. Region visibility is set through "Visible" bools on animators, which
 * HudController toggles through the SetActive…Area and SetInteractions methods. Gift, gift-request
 * and spin events arrive through the subscriber interfaces, while inventory, life and
 * special-offer changes arrive through events and a signal.
 */
using System;
using System.Linq;
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class Hud : MonoBehaviour, IGiftSubscriber, IGiftRequestSubscriber, ISpinSubscriber
{
	[Inject] private PopupManager _popupManager;
	[Inject] private ExtendedQuestManager _extendedQuestManager;
	[Inject] private InventoryManager _inventoryManager;
	[Inject] private LifeManager _lifeManager;
	[Inject] private LoadingManager _loadingManager;
	[Inject] private SocialInteractionManager _socialInteractionManager;
	[Inject] private CutsceneManager _cutsceneManager;
	[Inject] private SpinManager _spinManager;
	[Inject] private BadgeManager _badgeManager;
	[Inject] private MockScoreManager _mockScoreManager;
	[Inject] private Match3.LevelManager _levelManager;
	[Inject] private SpecialOfferManager _specialOfferManager;
	[Inject] private SkinSelectionSignal _skinSelectionSignal;
	[Inject] private SpecialOfferSignal _specialOfferSignal;
	
	[SerializeField] protected Button LifeButton;
	[SerializeField] protected Button CoinButton;
	[SerializeField] protected Button StarButton;
	[SerializeField] protected Button TasksButton;
	[SerializeField] protected Button PlayButton;
	[SerializeField] protected Button SettingsButton;
	[SerializeField] protected Button GiftNotificationButton;
	[SerializeField] protected Button SpinReadyButton;
	[SerializeField] protected Button SpecialOfferButton;
	
	[SerializeField] protected Text Life;
	[SerializeField] protected Text Star;
	[SerializeField] protected Text Level;
	[SerializeField] protected ScoreText Coin;
	[SerializeField] protected Image InfiniteImage;
	/// <summary>
	/// Countdown shown next to the life counter. Its LocalizedLabelUI is cached in _timeLabel so
	/// UpdateLifeView can switch between the "cooldown" and "full" keys.
	/// </summary>
	[SerializeField] protected TimeDifferenceUI Time;
	[SerializeField] protected TimeDifferenceUI SpecialOfferCountdownUi;
	[SerializeField] protected HudController HudController;

	[SerializeField] protected Animator TopLeftAreaAnimator;
	[SerializeField] protected Animator TopRightAreaAnimator;
	[SerializeField] protected Animator BottomAreaAnimator;
	[SerializeField] protected Animator RightAreaAnimator;
	[SerializeField] protected Animator LeftAreaAnimator;
	[SerializeField] protected Animator CoinAnimator;
	[SerializeField] protected Animator CoinPlusButtonAnimator;
	[SerializeField] protected Animator LifePlusButtonAnimator;
	[SerializeField] protected CanvasGroup CanvasGroup;
	
	private LocalizedLabelUI _timeLabel;

	/// <summary>
	/// Pointer to the Tasks button, created in Start only above level 1. It may stay null, so each
	/// use goes through Unity's object bool check.
	/// </summary>
	private PointerArrow _arrow;

	protected void Start()
	{
		// Must run before UpdateLifeView below, which writes through _timeLabel.
		_timeLabel = Time.gameObject.GetComponent<LocalizedLabelUI>();
		
		LifeButton.onClick.AddListener(LifeButtonClick);
		StarButton.onClick.AddListener(StarButtonClick);
		CoinButton.onClick.AddListener(CoinButtonClick);
		TasksButton.onClick.AddListener(TasksButtonClick);
		PlayButton.onClick.AddListener(PlayButtonClick);
		SettingsButton.onClick.AddListener(SettingsButtonClick);
		GiftNotificationButton.onClick.AddListener(GiftButtonClicked);
		SpinReadyButton.onClick.AddListener(SpinButtonClicked);
		SpecialOfferButton.onClick.AddListener(OnSpecialOfferButtonClicked);

		SpinReadyButton.gameObject.SetActive(_spinManager.IsSpinReady());

		// Same show-and-countdown logic as OnSpecialOfferChanged, applied once for an offer that
		// is already running when the scene opens.
		if (_specialOfferManager.HaveActiveOffer())
		{
			SpecialOfferButton.gameObject.SetActive(true);
			SpecialOfferCountdownUi.SetCountdown(_specialOfferManager.GetActiveOfferTimeLeft());
		}
		else
		{
			SpecialOfferButton.gameObject.SetActive(false);
		}

		RefreshLevel();
		Star.text = _inventoryManager.GetValue(ExchangeType.Currency, ScoreType.Star).ToString();
		Coin.SetValue(_inventoryManager.GetValue(ExchangeType.Currency, ScoreType.Coin));
		UpdateLifeView();

		// Returning from a match with no lives left opens the lives popup at once.
		if (!_lifeManager.HasLife() && _loadingManager.PreviousScene == "Match3Scene")
		{
			_popupManager.Show<LivesPopup>();
		}

		if (_mockScoreManager.GetLevel() > 1)
		{
			// Counts quests that are completed or ended completely. With two or fewer (e.g. level
			// 3 and two finished quests), a downward arrow with offset 25 is placed on the Tasks
			// button. TasksButtonClick removes it once the count passes 2.
			if (_extendedQuestManager.GetActiveQuests(activeQuest => activeQuest.IsCompleted() || activeQuest.IsEndedCompletely()).Count <= 2)
			{
				_arrow = PointerArrow.AddArrow(TasksButton.GetComponent<RectTransform>(), PointerArrow.Direction.Down, 25);
			}
		}
		
		RefreshGiftNotificationButton();
		
		Subscribe();
	}

	public void SetSettingsButtonActive(bool isActive)
	{
		SettingsButton.gameObject.SetActive(isActive);
	}
	
	protected void OnDestroy()
	{
		CancelSubscription();
	}

	protected void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is ignored during a cutscene or skin selection. With a popup open, the key
			// goes to that popup. Otherwise a quit confirmation opens, but only in MainScene and
			// while no load is in progress.
			if (_cutsceneManager.IsAnyCutsceneRunning() || _skinSelectionSignal.IsInSelection())
			{
				return;
			}

			if (_popupManager.IsAnyPopupOpen())
			{
				_popupManager.CurrentPopup.OnEscapePressed();
			}
			else
			{
				bool loading = _loadingManager.IsLoading();
				if (loading || !(SceneManager.GetActiveScene().name == "MainScene"))
				{
					return;
				}

				// Accept runs Application.Quit and cancel runs an empty action.
				var data = new ConfirmationPopupData(
					"ConfirmationPopup",
					"ui.popup.confirmation.quit.title",
					"ui.popup.confirmation.quit.definition",
					new string[0],
					Application.Quit,
					"ui.popup.confirmation.quit.button.accept",
					() => {},
					"ui.popup.confirmation.quit.button.cancel"
				);

				_popupManager.Show<ConfirmationPopup>(data);
			}
		}
	}

	public void RefreshLevel()
	{
		Level.text = _mockScoreManager.GetLevel().ToString();
	}

	/// <summary>
	/// Handles each inventory change: the star text is reread from the inventory, coins are
	/// animated only for currency exchanges of the coin subtype, and the life view is refreshed.
	/// exchange must not be null, since its fields are read directly.
	/// </summary>
	private void UpdateInventoryProcess(ExchangeData exchange = null)
	{
		Star.text = _inventoryManager.GetValue(ExchangeType.Currency, ScoreType.Star).ToString();
		
		if (exchange.Type == ExchangeType.Currency && exchange.SubType == (int) ScoreType.Coin)
		{
			// Adds the delta instead of rereading the total and passes whether it is a gain. For
			// example, +50 passes (50, true) and a spend of 20 passes (-20, false).
			Coin.AddValue(exchange.Value, exchange.Value > 0);
		}

		UpdateLifeView();
	}

	/// <summary>
	/// Picks one of three life displays. Limitless shows the infinite icon with a countdown to the
	/// end of the limitless period. A GetMaxGainAmount of 0 shows the count with the "full" key and
	/// starts no countdown. Any other case shows the count with a countdown to the next life
	/// update. Also runs on each OnLifeUpdate event.
	/// </summary>
	private void UpdateLifeView()
	{
		Life.text = _lifeManager.GetLife().ToString();
		Life.gameObject.SetActive(!_lifeManager.IsLimitless);
			
		if (_lifeManager.IsLimitless)
		{
			InfiniteImage.gameObject.SetActive(true);
			Life.gameObject.SetActive(false);
				
			_timeLabel.SetLocalizationTextKey("cooldown");
			int remainTime = _lifeManager.GetLimitlessRemainTime();
			Time.SetCountdown(remainTime, 0.5f);
		}
		else if (_lifeManager.GetMaxGainAmount() == 0)
		{
			InfiniteImage.gameObject.SetActive(false);
			Life.gameObject.SetActive(true);
			
			_timeLabel.SetLocalizationTextKey("full");
		}
		else
		{
			InfiniteImage.gameObject.SetActive(false);
			Life.gameObject.SetActive(true);
			
			_timeLabel.SetLocalizationTextKey("cooldown");
			int remainTime = _lifeManager.GetNextUpdateRemainingTime();
			Time.SetCountdown(remainTime, 0.5f);
		}
	}

	/// <summary>
	/// The tasks arrow follows the bottom area's visibility.
	/// </summary>
	public void SetActiveBottomArea(bool value)
	{
		if (_arrow)
		{
			_arrow.gameObject.SetActive(value);
		}
		
		BottomAreaAnimator.SetBool("Visible", value);
	}

	public void SetActiveRightArea(bool value)
	{
		RightAreaAnimator.SetBool("Visible", value);
	}

	public void SetActiveLeftArea(bool value)
	{
		LeftAreaAnimator.SetBool("Visible", value);
	}

	public void SetActiveTopLeftArea(bool value)
	{
		TopLeftAreaAnimator.SetBool("Visible", value);
	}

	public void SetActiveTopRightArea(bool value)
	{
		TopRightAreaAnimator.SetBool("Visible", value);
	}

	/// <summary>
	/// Disabling also hides the coin and life plus-button animators, besides stopping input on the
	/// whole canvas group.
	/// </summary>
	public void SetInteractions(bool value)
	{
		CanvasGroup.interactable = value;
		CoinPlusButtonAnimator.SetBool("Visible", value);
		LifePlusButtonAnimator.SetBool("Visible", value);
	}

	/// <summary>
	/// If the level is above the Master level count (e.g. level 201 with 200 Master levels),
	/// NoLevelPopup opens. If there is no life, LivesPopup opens. Otherwise LevelEnterPopup opens
	/// for the current level. Every click handler here returns early while any popup is open, so a
	/// click never opens a second popup over an open one.
	/// </summary>
	private void PlayButtonClick()
	{
		if (_popupManager.IsAnyPopupOpen())
		{
			return;
		}

		if (_mockScoreManager.GetLevel() > _levelManager.GetLevelCount(Match3.LevelType.Master))
		{
			_popupManager.Show<NoLevelPopup>();
		}
		else if (!_lifeManager.HasLife())
		{
			_popupManager.Show<LivesPopup>();
		}
		else
		{
			_popupManager.Show<LevelEnterPopup>()
				.Init(_mockScoreManager.GetLevel());
		}
	}

	private void TasksButtonClick()
	{
		if (_popupManager.IsAnyPopupOpen())
		{
			return;
		}

		// The arrow is destroyed once more than two quests are completed or ended, the same count
		// Start uses to decide whether to create it.
		if (_arrow)
		{
			if (_extendedQuestManager.GetActiveQuests(activeQuest => activeQuest.IsCompleted() || activeQuest.IsEndedCompletely()).Count >
			    2) {
				UnityEngine.Object.Destroy(_arrow.gameObject);
			}
		}

		_popupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", "TasksTab"));
	}

	private void LifeButtonClick()
	{
		if (_popupManager.IsAnyPopupOpen())
		{
			return;
		}

		_popupManager.Show<LivesPopup>();
	}

	private void CoinButtonClick()
	{
		if (_popupManager.IsAnyPopupOpen())
		{
			return;
		}

		_popupManager.Show<BankPopup>();
	}
	
	private void StarButtonClick()
	{
		if (_popupManager.IsAnyPopupOpen())
		{
			return;
		}

		_popupManager.Show<StarInfoPopup>();
	}

	private void SettingsButtonClick()
	{
		if (_popupManager.IsAnyPopupOpen())
		{
			return;
		}

		_popupManager.Show<SettingsPopup>();
	}

	private void GiftButtonClicked()
	{
		if (_popupManager.IsAnyPopupOpen())
		{
			return;
		}

		// Opens the same TasksPopup as the Tasks button, but on the inbox tab.
		_popupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", "InboxTab"));
	}

	private void SpinButtonClicked()
	{
		if (_popupManager.IsAnyPopupOpen())
		{
			return;
		}
		
		// If the button was visible while SpinManager reports no spin ready, the button is hidden
		// and a high-priority error is logged instead of opening the popup.
		if (_spinManager.IsSpinReady())
		{
			_popupManager.Show<SpinPopup>();
		}
		else
		{
			SpinReadyButton.gameObject.SetActive(false);
			LogManager.sendLogErrorEvent("Spin Button state doest not match user's SpinManager state.", FluxCore.LogPriority.HIGH, "Hud", "SpinButtonClicked");
		}
	}

	private void OnSpecialOfferButtonClicked()
	{
		if (_popupManager.IsAnyPopupOpen())
		{
			return;
		}
		
		_popupManager.Show<SpecialOfferPopup>();
	}

	public void PlayCoinAnimation()
	{
		CoinAnimator.SetTrigger("Play");
	}

	/// <summary>
	/// CancelSubscription must remove exactly these registrations, so anything added here needs its
	/// counterpart there.
	/// </summary>
	public void Subscribe()
	{
		_spinManager.AddDelegate(this);
		_socialInteractionManager.AddDelegate(this);
		_inventoryManager.OnInventoryProcess += UpdateInventoryProcess;
		_lifeManager.OnLifeUpdate += UpdateLifeView;
		_specialOfferSignal.Listen(OnSpecialOfferChanged);
	}

	public void CancelSubscription()
	{
		if (_socialInteractionManager != null)
		{
			_socialInteractionManager.RemoveDelegate(this);
		}
		if (_inventoryManager != null)
		{
			_inventoryManager.OnInventoryProcess -= UpdateInventoryProcess;
		}
		if (_spinManager != null)
		{
			_spinManager.RemoveDelegate(this);
		}
		if (_lifeManager != null)
		{
			_lifeManager.OnLifeUpdate -= UpdateLifeView;
		}
		_specialOfferSignal.Unlisten(OnSpecialOfferChanged);
	}

	public void GiftReceived()
	{
		RefreshGiftNotificationButton();
	}

	public void GiftAccepted()
	{
		RefreshGiftNotificationButton();
	}
	
	public void GiftRequestReceived()
	{
		RefreshGiftNotificationButton();
	}
	
	public void GiftRequestAccepted()
	{
		RefreshGiftNotificationButton();
	}

	/// <summary>
	/// Shows the gift button whenever SocialInteractionManager reports at least one gift message,
	/// and in that case also adds the "taskpopup.inbox" badge. With zero messages the button is
	/// hidden, and no badge is added or removed.
	/// </summary>
	private void RefreshGiftNotificationButton()
	{
		GiftNotificationButton.gameObject.SetActive(_socialInteractionManager.GetTotalGiftMessageCount() > 0);

		if (_socialInteractionManager.GetTotalGiftMessageCount() > 0)
		{
			_badgeManager.AddBadge("taskpopup.inbox");
		}
	}
	
	public void OnSpinStateChange(bool state)
	{
		SpinReadyButton.gameObject.SetActive(state);
	}

	/// <summary>
	/// On start, the countdown is read from SpecialOfferManager, not from the passed offer.
	/// </summary>
	private void OnSpecialOfferChanged(SpecialOffer specialOffer, bool isStarted)
	{
		if (isStarted)
		{
			SpecialOfferButton.gameObject.SetActive(true);
			SpecialOfferCountdownUi.SetCountdown(_specialOfferManager.GetActiveOfferTimeLeft());
		}
		else
		{
			SpecialOfferButton.gameObject.SetActive(false);
		}
	}
}
