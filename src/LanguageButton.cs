/*
 * Shows one language as a button with its flag and name, switching between a selected and an
 * unselected look depending on whether it is the active language. After Fill it listens to the
 * localization manager, redraws on each language change notification, and stops listening when
 * destroyed.
 */
using com.calnero.localization;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour, ILocalizationSubscriber
{
    Language lang;

    public Text SelectedText;
    public Text UnselectedText;
    public GameObject SelectedIcon;
    public Image Flag;
    public Button _button;

    /// <summary>
    /// Must run before Refresh or LanguageChanged, since both read lang. A click only asks the
    /// manager to switch; the button's look changes when LanguageChanged is called.
    /// </summary>
    public void Fill(Language _lang)
    {
        lang = _lang;
        Flag.sprite = lang.GetBigIcon();
        Refresh();
        Subscribe();
        _button.onClick.AddListener(() => LocalizationManager.Instance.ChangeLanguage(lang.LanguageCode));
    }

    public void Refresh()
    {
        if(lang.LanguageCode == LocalizationManager.Instance.ActiveLanguage)
        {
            SelectedIcon.SetActive(true);
            SelectedText.gameObject.SetActive(true);
            SelectedText.text = lang.Name;
            UnselectedText.gameObject.SetActive(false);
        } else
        {
            UnselectedText.gameObject.SetActive(true);
            UnselectedText.text = lang.Name;
            SelectedIcon.SetActive(false);
            SelectedText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The code argument is ignored; Refresh compares against the manager's current active language
    /// instead.
    /// </summary>
    public void LanguageChanged(string languageCode)
    {
        Refresh();
    }

    public void Subscribe()
    {
        LocalizationManager.Instance.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        LocalizationManager.Instance.RemoveDelegate(this);
    }

    void OnDestroy()
    {
        CancelSubscription();
    }
}
