/*
 * Shows a won non-jackpot package using its first reward's sprite and its text, with [[minutes]]
 * replaced by the localized plural minute word. Init must run before Start, which reads the
 * package. A click, or Escape, flies the image to a terminal chosen by the first reward's type,
 * hides this popup and SpinPopup at once, and submits every reward when the jump ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using com.calnero.managers.exchangeManager;
using com.calnero.localization;
using BabyFood.Scripts.Core.Data;
using FluxCore;

public class SpinRewardPopup : BasePopup, IPointerClickHandler
{
	[Inject] private ExchangeManager _exchangeManager;
	[Inject] private CharacterManager _characterManager;
	[Inject] private LocalizationManager _localizationManager;

	[SerializeField] private Image Image;
	[SerializeField] private Text Text;

	private SpinPackage _package;
	/// <summary>
	/// Set on the first click, so later clicks or Escape start no second flight and submit no
	/// rewards twice.
	/// </summary>
	private bool _closing;

	public void Init(SpinPackage package)
	{
		_package = package;
	}

	private void Start()
	{
		_characterManager.HideCharacters("SpinRewardPopup");

		Image.sprite = _package.Rewards[0].GetSprite();
		Text.text = _package.Text.Replace("[[minutes]]", _localizationManager.GetLocalizedString("ui.time.single.minute.plural"));
	}

	#region Fly Animation

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_closing) return;
		_closing = true;
		// Moves the image two levels up, out of this popup, so hiding the popups below does not
		// take the flying image with them.
		Image.transform.parent = this.transform.parent.parent;

		Vector3 targetPosition;
		if (_package.Rewards[0].Type.Equals(ExchangeType.SoftCurrency) && _package.Rewards[0].SubType.Equals((int) ExchangeSubSoftCurrency.Coin))
			targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Coin].transform.position;
		else if (_package.Rewards[0].Type.Equals(ExchangeType.Boost))
			targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position;
		else
			targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Level].transform.position;

		(Image.transform as RectTransform).DOSizeDelta(110 * Vector2.one, .75f);
		Image.transform.DOJump(targetPosition, 2, 1, .75f).OnComplete(() =>
		{
			// Every reward in the package is submitted, though only the first one's image flies.
			_package.Rewards.ForEach(reward =>
			{
				_exchangeManager.SubmitExchange(reward, 200003);
			});

			Destroy(Image.gameObject);
		});

		PopupManager.Hide<SpinRewardPopup>();
		PopupManager.Hide<SpinPopup>();
	}

	#endregion

	public override void OnClose()
	{
		base.OnClose();
		_characterManager.ShowCharacters("SpinRewardPopup");
	}

	public override void OnEscapePressed()
	{
		OnPointerClick(null); // null because not used anywhere.
	}
}
