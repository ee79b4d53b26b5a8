/*
 * One row of the level-start goal list, showing the target's icon and a localized plural label
 * that takes the goal count as Amount.
 */
using com.calnero.localization;
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class LevelGoalItem : MonoBehaviour
{
    public TargetItemViewUI targetItemView;
    public Text text;

    public void Init(TargetData targetData)
    {
        targetItemView.SetDropType(targetData.type);
        text.text = LocalizationManager.Instance.GetLocalizedString(Match3TranslationKeyService.GetPluralTargetKey(targetData.type), "Amount", targetData.goal.ToString());
    }
}
