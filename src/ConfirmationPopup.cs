using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirm type of dialog that can optionally have a second option to deny actions.
/// </summary>
public class ConfirmationPopup : BasePopup
{
	public GameObject oneButtonModeRoot;			// Holds all objects that are needed to make it work in 1 button mode.
	public GameObject twoButtonModeRoot;			// Holds all objects that are needed to make it work in 2 button mode.
	public Button closeButton;						// Close button UI.
	
	public Button oneButtonModeAccept;				// OK button UI (for 1 button mode).

	public Button twoButtonModeAccept;				// OK button UI (for 2 button mode).
	public Button twoButtonModeDecline;				// Decline button UI (for 2 button mode).

	public LocalizedLabelUI oneButtonModeAcceptLabel;	// OK button text (for 1 button mode).

	public LocalizedLabelUI twoButtonModeAcceptLabel;	// OK button text (for 2 button mode).
	public LocalizedLabelUI twoButtonModeDeclineLabel;        // Decline button text (for 2 button mode).

	public LocalizedLabelUI informationLabel;			// Information text.

	public LocalizedLabelUI titleLabel;				// Dialog title.

	private ConfirmationPopupData Data;

	private void Start()
	{
		// Expects ConfirmationPopupData. Any other data type leaves Data null, and the next line
		// then throws.
		Data = base.Data as ConfirmationPopupData;

		titleLabel.SetLocalizationTextKey(Data.Title);
		
		informationLabel.SetLocalizationTextKey(Data.Message, Data.MessageReplacementList);

		if (Data.ShowCrossButton)
		{
			closeButton.gameObject.SetActive(true);
			closeButton.onClick.AddListener(() =>
			{
				Close();
			});
		}
		else
		{
			closeButton.gameObject.SetActive(false);
		}
		
		// Two-button mode needs both a decline text and a decline callback. If either is missing,
		// the popup falls back to a single accept button.
		if (string.IsNullOrEmpty(Data.DeclineText) || Data.DeclineCallback == null)
		{
			oneButtonModeRoot.SetActive(true);
			twoButtonModeRoot.SetActive(false);
			
			oneButtonModeAcceptLabel.SetLocalizationTextKey(Data.AcceptText);

			oneButtonModeAccept.onClick.AddListener(() =>
			{
				// The popup closes before the callback runs, so the callback can open another
				// popup.
				Close();
				
				if (Data.AcceptCallback != null)
				{
					Data.AcceptCallback();
				}
				
			});
		}
		else
		{
			oneButtonModeRoot.SetActive(false);
			twoButtonModeRoot.SetActive(true);
			
			twoButtonModeAcceptLabel.SetLocalizationTextKey(Data.AcceptText);

			twoButtonModeAccept.onClick.AddListener(() =>
			{
				Close();

				if (Data.AcceptCallback != null)
				{
					Data.AcceptCallback();
				}
			});
			
			twoButtonModeDeclineLabel.SetLocalizationTextKey(Data.DeclineText);
			
			twoButtonModeDecline.onClick.AddListener(() =>
			{
				Close();
				
				Data.DeclineCallback();
			});
		}
	}

	/// <summary>
	/// Escape is ignored, so the dialog can only be dismissed with its buttons.
	/// </summary>
	public override void OnEscapePressed()
	{
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	private void Close()
	{
		PopupManager.Hide<ConfirmationPopup>();
	}
}
