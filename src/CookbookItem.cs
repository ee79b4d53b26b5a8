/*
 * One food tile in the cookbook. Init fills the label, sprites and badge, and hooks the click. A
 * click on an unlocked tile clears its badge and opens the food in CookbookTab. Unlocking takes
 * two steps: PlayUnlockAnimation only sets a flag, and Start later runs DoPlayUnlockAnimation.
 * That method blocks popup input, plays the item animation frozen, centres the tile in the scroll
 * view, and spawns a FoodUnlockAnimation. When that finishes, the animator resumes, the tile
 * scales to one over two seconds, and the TasksPopup closes.
 */
using Newtonsoft.Json.Linq;
using DG.Tweening;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization.ui;
using com.calnero.xml;

public class CookbookItem : MonoBehaviour
{
	[SerializeField] private FoodUnlockAnimation FoodUnlockAnimationPrefab;
	[SerializeField] private Animator Animator;
	[SerializeField] private GameObject NameArea;
	[SerializeField] private LocalizedLabelUI LocalizedLabel;
	[SerializeField] private Image FoodImage;
	[SerializeField] private Image LockedFoodImage;
	[SerializeField] private Button Button;
	[SerializeField] private GameObject Badge;

	private ScrollRectEnsureVisible _scrollRectEnsureVisible;
	private TasksPopup _tasksPopup;
	private FoodManager _foodManager;
	private bool _playAnimationWhenReady;
	private CookbookTab _cookbookTab;
	/// <summary>
	/// Set at the end of Start. On the first enable, OnEnable runs before Start, so only Start
	/// picks the animation then.
	/// </summary>
	private bool _started;
	private string _badgeName;

	public FoodInfo Data { get; private set; }
	public bool Unlocked { get; private set; }

	public void Init(FoodInfo data, bool isUnlocked, ScrollRectEnsureVisible scrollRectEnsureVisible, TasksPopup tasksPopup, FoodManager foodManager, CookbookTab cookbookTab)
	{
		Data = data;
		Unlocked = isUnlocked;
		_scrollRectEnsureVisible = scrollRectEnsureVisible;
		_tasksPopup = tasksPopup;
		_foodManager = foodManager;
		_cookbookTab = cookbookTab;

		LocalizedLabel.localizationKey = Data.Name;
		_badgeName = "taskpopup.cookbook.food" + data.Id;
		Badge.gameObject.SetActive(SingletonComponent<BadgeManager>.Instance.HasBadge(_badgeName));
		name = "CookbookItem " + Data.Name;
		FoodImage.sprite = SingletonComponent<FoodManager>.Instance.GetSpriteOfFood(this.Data);
		LockedFoodImage.sprite = SingletonComponent<FoodManager>.Instance.GetLockedSpriteOfFood(this.Data);
		Button.onClick.AddListener(OnClick);
	}

	private void OnEnable()
	{
		// On later re-enables, the unlocked state animation is replayed, unless an unlock
		// animation is still pending.
		if (_started && !_playAnimationWhenReady && Unlocked)
			Animator.Play("Cookbook_Item_Unlocked");
	}

	private void Start()
	{
		if (_playAnimationWhenReady)
			DoPlayUnlockAnimation();
		else if (Unlocked)
			Animator.Play("Cookbook_Item_Unlocked");
		_started = true;
	}

	private void OnClick()
	{
		if (Unlocked)
		{
			Badge.gameObject.SetActive(false);
			SingletonComponent<BadgeManager>.Instance.ClearBadge(_badgeName);
			_cookbookTab.OnFoodClick(this.Data);
		}
	}

	#region Animation

	/// <summary>
	/// Has effect only if called before this item's Start runs, because only Start checks the flag.
	/// </summary>
	public void PlayUnlockAnimation()
	{
		_playAnimationWhenReady = true;
	}

	public void DoPlayUnlockAnimation()
	{
		_tasksPopup.SetInteraction(false);
		// Marks the item unlocked before the animation, so clicks made during it already count as
		// unlocked.
		Unlocked = true;
		// Speed 0 holds the animation at its start until the callback below sets the speed back to
		// 1.
		Animator.speed = 0;
		Animator.Play("Cookbook_Item_Animation");
		_scrollRectEnsureVisible.CenterOnItem(transform as RectTransform, 0);
		Instantiate(FoodUnlockAnimationPrefab, _tasksPopup.PopupManager.DefaultCanvas).Init(Data, transform as RectTransform, () =>
		{
			Animator.speed = 1;
			transform.DOScale(Vector3.one, 2).OnComplete(() => { _tasksPopup.Close(); });
		});
	}

	#endregion
}
