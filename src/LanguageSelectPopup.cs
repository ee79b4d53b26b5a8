/*
 * Popup that lists each language from the injected localization manager as a LanguageButton, and
 * closes through the popup manager.
 */
using com.calnero.localization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LanguageSelectPopup : BasePopup
{
    [Inject]
    LocalizationManager _localizationManager;
    [SerializeField]
    private Button CloseButton;
    [SerializeField]
    private Transform LanguagesList;
    [SerializeField]
    private LanguageButton LanguageButtonPrefab;

    void Start()
    {
        CloseButton.onClick.AddListener(Close);

        LanguageButton btn;
        foreach (var lang in _localizationManager.GetLanguages())
        {
            // Each button is parented under LanguagesList and filled at once, which also
            // subscribes it to language changes.
            btn = Instantiate(LanguageButtonPrefab, LanguagesList);
            btn.Fill(lang);
        }
    }

    void Close()
    {
        this.PopupManager.Hide<LanguageSelectPopup>();
    }
}
