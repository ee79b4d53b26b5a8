/*
 * Drives the settings popup: it wires the buttons in Start, shows the build version and player id,
 * and mirrors the sound, music and notification states with paired on and off buttons. Each toggle
 * flips the manager's flag and swaps which button of its pair is visible. Opening hides the HUD
 * and subscribes for language changes, and OnClose undoes both, so the two must stay paired. Other
 * buttons open the language, name and store pages, the legal pages and a support form prefilled
 * with player details.
 */
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SettingsPopup : BasePopup, com.calnero.localization.ILocalizationSubscriber, ISubscriber
{
	[Inject]
	LogManager _logManager;

	[Inject]
	FluxCore.FluxManager _fluxManager;

	[Inject]
	FluxCore.DataGenerator.DataManager _dataManager;

	[Inject]
	com.calnero.sounds.SoundManager _soundManager;

	[Inject]
	com.calnero.notification.NotificationManager _notificationManager;

    [Inject]
    com.calnero.localization.LocalizationManager _localizationManager;

	[Inject]
	SceneResourceHolder _sceneResourceHolder;

	[Inject]
	CharacterInfoManager _characterInfoManager;

	[SerializeField]
	Button NameButton;
	[SerializeField]
	Button RateUsButton;
	[SerializeField]
	Button SupportButton;
	[SerializeField]
	Button CloseButton;

	[SerializeField]
	Button TermofUseButton;
	[SerializeField]
	Button PrivacyPolicyButton;

	[SerializeField]
	Button SoundButton;
	[SerializeField]
	Button SoundOffButton;
	[SerializeField]
	Button MusicButton;
	[SerializeField]
	Button MusicOffButton;
	[SerializeField]
	Button NotificationButton;
	[SerializeField]
	Button NotificationOffButton;

	[SerializeField]
	Button TranslationButton;

	[SerializeField]
	Image LangImage;

	[SerializeField]
	VendorConnectionButton FBButton;
	[SerializeField]
	VendorConnectionButton GPButton;
	[SerializeField]
	VendorConnectionButton GCButton;

	[SerializeField]
	com.calnero.localization.ui.LocalizedLabelUI PlayerId;
	[SerializeField]
	com.calnero.localization.ui.LocalizedLabelUI Version;

	void Start()
	{
		_logManager.logAction(200400);
		SoundButton.onClick.AddListener(OnSoundButtonClicked);
		SoundOffButton.onClick.AddListener(OnSoundButtonClicked);
		MusicButton.onClick.AddListener(OnMusicButtonClicked);
		MusicOffButton.onClick.AddListener(OnMusicButtonClicked);
		NotificationButton.onClick.AddListener(OnNotificationButtonClicked);
		NotificationOffButton.onClick.AddListener(OnNotificationButtonClicked);
		TranslationButton.onClick.AddListener(OnTranslationButtonClicked);
		NameButton.onClick.AddListener(OnNameButtonClicked);
		RateUsButton.onClick.AddListener(OnRateUsButtonClicked);
		SupportButton.onClick.AddListener(OnSupportButtonClicked);
		TermofUseButton.onClick.AddListener(OnTermofUseButtonClicked);
		PrivacyPolicyButton.onClick.AddListener(OnPrivacyPolicyButtonCLicked);
		CloseButton.onClick.AddListener(Close);

		// Mock builds read the version from the flux manager. Other builds prefer the generated
		// version from the build meta info and fall back to the flux version when it is missing.
		string version = null;
		if (_fluxManager.developmentPlatform == FluxCore.DevelopmentPlatform.MOCK)
		{
			version = _fluxManager.getVersion().ToString();
		}
		else
		{
			BuildMetaInfo metaInfo = BuildMetaInfo.LoadInfo();
			if (metaInfo != null)
			{
				version = metaInfo.GeneratedVersion;
			}
			else
			{
				Debug.Log("Build Meta Info not found");
				version = _fluxManager.getVersion().ToString();
			}
		}

		Version.SetReplacementList(new string[] { "Version", version });
		PlayerId.SetReplacementList(new string[] { "PlayerId", _fluxManager.GetFluxAppUID() });

		// Each on and off pair shows exactly one button that matches the manager's current state,
		// and the click handlers keep it that way.
		SoundButton.gameObject.SetActive(_soundManager.SoundEnable);
		SoundOffButton.gameObject.SetActive(!_soundManager.SoundEnable);
		MusicButton.gameObject.SetActive(_soundManager.MusicEnable);
		MusicOffButton.gameObject.SetActive(!_soundManager.MusicEnable);
		NotificationButton.gameObject.SetActive(_notificationManager.NotificationEnabled);
		NotificationOffButton.gameObject.SetActive(!_notificationManager.NotificationEnabled);

		GPButton.gameObject.SetActive(true);
		GCButton.gameObject.SetActive(false);
        
		LangImage.sprite = _localizationManager.GetLanguage(_localizationManager.ActiveLanguage, true).GetSmallIcon();
        // Hidden with this popup's name as the key; OnClose shows it with the same key.
        _sceneResourceHolder.Hud.Hide(nameof(SettingsPopup));
		// Subscribed last, after the language icon is set; CancelSubscription in OnClose removes
		// this delegate.
		Subscribe();
	}

	void Close()
	{
		PopupManager.Hide<SettingsPopup>();
	}
    
	public override void OnClose()
	{
		base.OnClose();
        _sceneResourceHolder.Hud.Show(nameof(SettingsPopup));
        CancelSubscription();
	}

	void OnSoundButtonClicked()
	{
		// The logged action is chosen from the state before the flip, so each direction gets its
		// own code.
		_logManager.logAction(_soundManager.SoundEnable ? 200401 : 200402);
		_soundManager.SoundEnable = !_soundManager.SoundEnable;
		SoundButton.gameObject.SetActive(_soundManager.SoundEnable);
		SoundOffButton.gameObject.SetActive(!_soundManager.SoundEnable);
	}

	void OnMusicButtonClicked()
	{
		_logManager.logAction(_soundManager.MusicEnable ? 200403 : 200404);
		_soundManager.MusicEnable = !_soundManager.MusicEnable;
		MusicButton.gameObject.SetActive(_soundManager.MusicEnable);
		MusicOffButton.gameObject.SetActive(!_soundManager.MusicEnable);
	}

	void OnNotificationButtonClicked()
	{
		// Unlike sound and music, this toggle logs no action.
		_notificationManager.NotificationEnabled = !_notificationManager.NotificationEnabled;
		NotificationButton.gameObject.SetActive(_notificationManager.NotificationEnabled);
		NotificationOffButton.gameObject.SetActive(!_notificationManager.NotificationEnabled);
	}

	void OnTranslationButtonClicked()
	{
		PopupManager.Show<LanguageSelectPopup>();
	}

	void OnNameButtonClicked()
	{
		// With the duck unlocked, a selection popup opens first. Otherwise the name entry popup
		// opens directly with its flag set to false.
		if (_characterInfoManager.IsDuckUnlocked())
		{
			PopupManager.Show<NameEnterSelectionPopup>();
		}
		else
		{
			PopupManager.Show<NameEnterPopup>(new NameEnterPopupData(nameof(NameEnterPopup), false));
		}
	}

	void OnRateUsButtonClicked()
	{
		StoreHelper.OpenStoreLink();
	}

	void OnTermofUseButtonClicked()
	{
		Application.OpenURL("http://www.calnero.com/termsofservice/");

	}

	void OnPrivacyPolicyButtonCLicked()
	{
		Application.OpenURL("http://www.calnero.com/privacypolicy/");
	}

	void OnSupportButtonClicked()
	{
		#region Open Freescout url

		// Defaults to the string form of false. Any failure reading the payment data leaves it that
		// way rather than blocking the support page.
		string havePayment = false.ToString();
		try
		{
			var paymentFluxData = _dataManager.GetFluxData<FluxCore.DataGenerator.FluxPaymentData>("Payment");
			if (paymentFluxData.TotalPayment > 0)
				havePayment = true.ToString();
		}
		catch
		{}

		// Support form template; the double-brace placeholders are replaced below before it opens.
		var url = "https://calnero.freshdesk.com/widgets/feedback_widget/new?widgetType=embedded&screenshot=no&searchArea=no&helpdesk_ticket[requester]=&helpdesk_ticket[ticket_type]={{ContactType}}&disable[ticket_type]=true&helpdesk_ticket[custom_field][version_152386]={{Version}}&disable[custom_field][version_152386]=true&helpdesk_ticket[custom_field][platform_152386]={{Platform}}&disable[custom_field][platform_152386]=false&helpdesk_ticket[custom_field][player_id_152386]={{PlayerId}}&disable[custom_field][player_id_152386]=true&helpdesk_ticket[custom_field][facebook_id_152386]={{FacebookId}}&disable[custom_field][facebook_id_152386]=true&helpdesk_ticket[custom_field][game_152386]={{Game}}&disable[custom_field][game_152386]=true&helpdesk_ticket[custom_field][custom_field_152386]={{HavePayment}}&disable[custom_field][custom_field_152386]=true";

		if (!string.IsNullOrEmpty(url))
		{
			// Values that may hold reserved characters are URL-escaped. The platform is "Android"
			// on Android and "iOS" on any other platform, and the payment flag is "True" or
			// "False".
			url = url
				.Replace("{{Game}}", com.calnero.utils.Utils.EscapeURL("Manor Cafe"))
				.Replace("{{ContactType}}", "Question")
                .Replace("{{Version}}", com.calnero.utils.Utils.EscapeURL(UnityEngine.Application.version))
                .Replace("{{Platform}}", Application.platform == RuntimePlatform.Android ? "Android" : "iOS")
				.Replace("{{PlayerId}}", com.calnero.utils.Utils.EscapeURL(_fluxManager.GetFluxAppUID()))
				.Replace("{{FacebookId}}", string.Empty)
                .Replace("{{HavePayment}}", havePayment.ToString());

			Application.OpenURL(url);
		}
		#endregion
	}

	public void LanguageChanged(string languageCode)
	{
		// Picks the small icon from the active language rather than from the passed code, the same
		// way Start does.
		LangImage.sprite = _localizationManager.GetLanguage(_localizationManager.ActiveLanguage, true).GetSmallIcon();
	}

    public void Subscribe()
    { 
        // Registers this popup with the localization manager so that LanguageChanged runs on
        // language switches.
        _localizationManager.AddDelegate(this);
    }
    public void CancelSubscription()
    {
        _localizationManager.RemoveDelegate(this);
    }
}
