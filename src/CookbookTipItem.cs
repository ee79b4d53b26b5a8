/*
 * Shows one cookbook tip by handing its localization key to the label.
 */
using UnityEngine;
using com.calnero.localization.ui;

public class CookbookTipItem : MonoBehaviour
{
	[SerializeField] private LocalizedLabelUI Label;

	public void SetKey(string text)
	{
		Label.SetLocalizationTextKey(text);
	}
}
