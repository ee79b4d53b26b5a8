/*
 * One slice of the wheel. A jackpot package shows the wheel's jackpot sprite; any other shows its
 * first reward's sprite. The text has [[minutes]] localized. OnValidate fetches references and
 * rotates the slice by its sibling index.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization;
using BabyFood.Scripts.Core.Data;

public class SpinSliceItem : MonoBehaviour
{
	[SerializeField] private SpinWheel Wheel;
	[SerializeField] private Image Image;
	[SerializeField] private Text Text;

	private void OnValidate()
	{
		Image = GetComponentInChildren<Image>();
		Text = GetComponentInChildren<Text>();
		Wheel = transform.parent.GetComponent<SpinWheel>();
		// 45 degrees per sibling, so sibling 2 sits at 90 and eight slices fill the circle.
		transform.eulerAngles = new Vector3(0, 0, transform.GetSiblingIndex() * 45);
	}

	public void Init(SpinPackage spinPackage)
	{
		if (spinPackage.IsJackpot())
			Image.sprite = Wheel.GetJackpotSprite();
		else
			Image.sprite = spinPackage.Rewards[0].GetSprite();

		Text.text = spinPackage.Text.Replace("[[minutes]]", SingletonComponent<LocalizationManager>.Instance.GetLocalizedString("ui.time.single.minute.plural"));
	}
}
