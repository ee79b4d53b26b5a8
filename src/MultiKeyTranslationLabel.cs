/*
 * Shows one randomly chosen translation out of every localization key that starts with Prefix. The
 * key is picked once in Start, so the text stays fixed for the life of the object.
 */
using com.calnero.localization;
using com.calnero.localization.ui;
using FluxCore;
using UnityEngine;

[RequireComponent(typeof(LocalizedLabelUI))]
public class MultiKeyTranslationLabel : MonoBehaviour
{
    [SerializeField] private string Prefix;
    [SerializeField] private LocalizedLabelUI LabelUI;

    private string _currentKey;
    
    void OnValidate()
    {
        // LabelUI is filled in editor validation, so the serialized reference matches the required
        // sibling component.
        LabelUI = GetComponent<LocalizedLabelUI>();
    }

    void Start()
    {
        _currentKey = SingletonComponent<LocalizationManager>.Instance
            .GetLocalizationKeysWithPrefix(Prefix).GetRandomElement();
        LabelUI.SetLocalizationTextKey(_currentKey);
    }
}
