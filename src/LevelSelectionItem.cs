/*
 * One entry in the level picker. Init fills the level number, test group, difficulty and a
 * max-level marker and wires the click. Clicking loads that level, starts the multi-board
 * animation when needed and closes the picker. SetMissingLevel switches the item to its
 * placeholder look.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionItem : MonoBehaviour
{
    private PopupManager PopupManager;
    private LevelInfo levelInfo;
    public Text text;
    public Text testGroupText;
    public Text difficultyText;
    public Text maxLevelText;
    public GameObject normalRoot;
    public GameObject missingLevelRoot;
    public Button button;

    public void SetMissingLevel()
    {
        normalRoot.SetActive(false);
        missingLevelRoot.SetActive(true);
    }
    
    public void Init(LevelInfo levelInfo, PopupManager popupManager)
    {
        normalRoot.SetActive(true);
        missingLevelRoot.SetActive(false);
        PopupManager = popupManager;
        this.levelInfo = levelInfo;
        text.text = levelInfo.levelNo.ToString();
        testGroupText.text = levelInfo.group.ToString();
        // The group label shows only for groups other than ABCD, and the difficulty label only for
        // levels that are not NormalLevel.
        testGroupText.gameObject.SetActive(levelInfo.group != TestGroup.ABCD.ToString());
        difficultyText.text = levelInfo.difficultyType.ToString();
        difficultyText.gameObject.SetActive(levelInfo.difficultyType != LevelDifficultyType.NormalLevel);
        // Listeners are cleared first so that a reused item does not load its level more than once
        // per click.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnButtonClick);
        
        // Marks the item whose number equals the MaxLevel configuration value, which defaults to
        // 0.
        maxLevelText.gameObject.SetActive(GameConfigurationManager.Instance.GetIntConfiguration("MaxLevel", 0) == levelInfo.levelNo);
    }

    private void OnButtonClick()
    {
        LevelManager.Instance.LoadLevel(levelInfo.levelNo, levelInfo.type);

        if (BoardManager.Instance.IsMultipleBoard())
        {
            BoardManager.Instance.StartMultipleBoardAnimation((() => { }));
        }

        PopupManager.Hide<LevelSelectionPopup>();
    }
}
