/*
 * Detail panel for one food. SetFoodData fills the name, description, title and image, and adds
 * one tip item per tip to the scroll content. OnDisable destroys those spawned children but keeps
 * the first _reservedItemCountInScroller children, so the next SetFoodData starts from the fixed
 * content only.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.localization.ui;
using com.calnero.xml;

public class CookbookTip : MonoBehaviour
{
	[SerializeField] private CookbookTipItem TipItemPrefab;
	[SerializeField] private Button BackButton;
	[SerializeField] private CookbookTab CookbookTab;
	[SerializeField] private Image FoodImage;
	[SerializeField] private LocalizedLabelUI FoodNameKey;
	[SerializeField] private LocalizedLabelUI FoodDescriptionKey;
	[SerializeField] private LocalizedLabelUI FoodTitleKey;
	[SerializeField] private ScrollRect TipsScrollRect;

	private FoodInfo _foodInfo;
	/// <summary>
	/// Count of leading scroll-content children that are part of the layout and are never
	/// destroyed. With 1, child 0 stays.
	/// </summary>
	private int _reservedItemCountInScroller = 1;

	private void Start()
	{
		BackButton.onClick.AddListener(CookbookTab.OnBackClick);
	}

	private void OnDisable()
	{
		// Destroy is deferred to the end of the frame, so childCount does not shrink during the
		// loop and every index is reached.
		for (int i = _reservedItemCountInScroller; i < TipsScrollRect.content.childCount; ++i)
		{
			Destroy(TipsScrollRect.content.GetChild(i).gameObject);
		}
	}

	public void SetFoodData(FoodInfo foodInfo)
	{
		_foodInfo = foodInfo;
		FoodNameKey.SetLocalizationTextKey(_foodInfo.Name);
		FoodDescriptionKey.SetLocalizationTextKey(_foodInfo.Description);
		FoodTitleKey.SetLocalizationTextKey(_foodInfo.Title);
		FoodImage.sprite = SingletonComponent<FoodManager>.Instance.GetSpriteOfFood(_foodInfo);

		for (int i = 0; i < _foodInfo.Tips.Count; ++i)
		{
			Instantiate(TipItemPrefab, TipsScrollRect.content).SetKey(_foodInfo.Tips[i]);
		}
	}
}
