/*
 * A single reward icon that flies to a HUD terminal picked by its type: coins go to the coin
 * terminal, boosts to the life terminal, everything else to the level terminal. Over 0.75 s it
 * grows to 110 and jumps there, then the exchange is submitted and the object destroyed.
 * OnValidate finds the image and text and hides the text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.managers.exchangeManager;
using FluxCore;

public class SpinRewardItem : MonoBehaviour
{
	[Inject] private ExchangeManager _exchangeManager;

	[SerializeField] private Image Image;
	[SerializeField] private Text Text;

	private ExchangeData _exchangeData;

	private void OnValidate()
	{
		Image = GetComponent<Image>();
		Text = GetComponentInChildren<Text>(true);
		Text.gameObject.SetActive(false);
	}

	public void Init(ExchangeData exchangeData)
	{
		_exchangeData = exchangeData;
		Image.sprite = exchangeData.GetSprite();
		Text.text = "x" + exchangeData.Value;
	}

	public void FlyTween()
	{
		Vector3 targetPosition;
		// Only coin soft currency goes to the coin terminal; other soft-currency subtypes fall
		// through to the level terminal.
		if (_exchangeData.Type.Equals(ExchangeType.SoftCurrency) && _exchangeData.SubType.Equals((int) ExchangeSubSoftCurrency.Coin))
			targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Coin].transform.position;
		else if (_exchangeData.Type.Equals(ExchangeType.Boost))
			targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position;
		else
			targetPosition = DropFloatController.Terminals[DropFloatTerminalType.Level].transform.position;

		(Image.transform as RectTransform).DOSizeDelta(110 * Vector2.one, .75f);
		// The exchange is submitted only when the jump completes, not when it starts.
		Image.transform.DOJump(targetPosition, 2, 1, .75f).OnComplete(() =>
		{
			_exchangeManager.SubmitExchange(_exchangeData, 200003);
			Destroy(this.gameObject);
		});
	}
}
