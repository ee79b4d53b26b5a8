/*
 * Banner showing a speaker name through a localization key, with Show and Hide toggling its
 * GameObject; Hide does nothing when already inactive.
 */
using com.calnero.localization.ui;
using UnityEngine;

public class NameBanner : MonoBehaviour
{
    public LocalizedLabelUI text;
    public AnimationControl animator;
    public void SetText(string _text)
    {
        text.SetLocalizationTextKey(_text);
    }

    public void Hide()
    {

        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }
}
