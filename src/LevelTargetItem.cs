/*
 * Fills one target row with the localized singular name of the target type, the goal amount and
 * the target's drop-type icon.
 */
using FluxCore;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization;

public class LevelTargetItem : MonoBehaviour
{
    [SerializeField] private Image Image;
    [SerializeField] private Text Text;
    [SerializeField] private Text Amount;
    [SerializeField] private TargetItemViewUI targetItemView;

    public void Init(TargetData targetData)
    {
        Text.text = LocalizationManager.Instance.GetLocalizedString(Match3TranslationKeyService.GetSingularTargetKey(targetData.type));
        Amount.text = targetData.goal.ToString();
        targetItemView.SetDropType(targetData.type, false);
    }
}
