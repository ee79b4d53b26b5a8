/*
 * Shows the mock score's current level on a label, set once in Start. StartLevel opens the level
 * entry popup for that level if it is within the QA level count, and a no-level popup otherwise.
 */
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LevelTestPlayButton : MonoBehaviour
{
    [Inject]
    private PopupManager _popupManager;

    [Inject]
    private LevelManager _levelManager;
    
    [Inject]
    private MockScoreManager _mockScoreManager;

    public Text levelNoText;
    
    private void Start()
    {
        levelNoText.text = _mockScoreManager.GetLevel().ToString();
    }
    
    public void StartLevel()
    {
        var levelCount = _levelManager.GetLevelCount(LevelType.QA);
        var levelNo = _mockScoreManager.GetLevel();
        if(levelNo <= levelCount)
            _popupManager.Show<LevelEnterPopup>().Init(levelNo, false);
        else
        {
            _popupManager.Show<NoLevelPopup>();
        }
    }
}
