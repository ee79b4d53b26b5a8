/*
 * Builds and animates the goal panel shown before a level starts. Init clears the layout and adds
 * one goal row per target of the level to load, read as a Master level. Show and Hide slide the
 * panel between a y offset of 1000 and 0 over half a second.
 */
using DG.Tweening;
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class LevelGoalsStartPanel : MonoBehaviour
{
    public LayoutGroup layout;
    public LevelGoalItem goalPrefab;

    public void Init()
    {
        // Destroy is deferred to the end of the frame, so the old rows still sit in the layout
        // while the new ones are added.
        foreach (Transform child in layout.transform)
        {
            Destroy(child.gameObject);
        }

        var targets = LevelManager.Instance.GetTargetsFor(LevelManager.Instance.levelToLoad, LevelType.Master);

        foreach (TargetData target in targets)
        {
            LevelGoalItem levelGoal = Instantiate(goalPrefab, Vector3.zero, Quaternion.identity, layout.transform);
            levelGoal.Init(target);
        }
    }
    
    public void Show()
    {
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0, 1000);
        rectTransform
            .DOAnchorPosY(0, 0.5f)
            .SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(0, 0f);
        rectTransform
            .DOAnchorPosY(1000, 0.5f)
            .SetEase(Ease.InBack);
    }
}
