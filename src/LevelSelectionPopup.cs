/*
 * Level picker that lists every level of the selected type, with a type toggle and a field for
 * loading a level by number. Start rebuilds the list and runs again whenever the type changes.
 * Show and hide skip any animation and call the callback immediately.
 */
using FluxCore;
using Match3;
using UnityEngine;
using Zenject;
using UnityEngine.UI;

public class LevelSelectionPopup : BasePopup
{
    [Inject] private LevelManager _levelManager;
    
    public LevelSelectionItem LevelSelectionItemPrefab;
    public Transform itemRoot;
    public Text typeText;
    public InputField levelNoInput;
    
    private LevelType selectedLevelType;
    
    public override void PlayShowAnimation(System.Action callback = null)
    {
        callback?.Invoke();
    }

    public override void PlayHideAnimation(System.Action callback = null)
    {
        callback?.Invoke();
    }
    
    public void Start()
    {
        typeText.text = selectedLevelType.ToString();
        
        foreach (Transform child in itemRoot)
        {
            Destroy(child.gameObject);
        }

        // Holds the previous level number across all map entries, so each gap in Master numbering
        // gets one placeholder, however wide. Levels 1, 2, 5 give 1, 2, a placeholder, then 5.
        int expectedLevel = 0;
        
        foreach (var map in _levelManager.levelMap.Get(selectedLevelType).map.Values)
        {
            foreach (var item in map.list)
            {
                if (item.levelNo - expectedLevel > 1 && selectedLevelType == LevelType.Master)
                {
                    var missingLevel = Instantiate(LevelSelectionItemPrefab, itemRoot, false);
                    missingLevel.SetMissingLevel();
                }
                
                var levelSelectionItem = Instantiate(LevelSelectionItemPrefab, itemRoot, false);
                levelSelectionItem.Init(item, PopupManager);
                expectedLevel = item.levelNo;
            }            
        }
    }

    public void TypeButtonClicked()
    {
        // Cycles Master, Test, QA and back to Master; any other type also goes to Master.
        if (selectedLevelType == LevelType.Master)
        {
            selectedLevelType = LevelType.Test;
        }
        else if (selectedLevelType == LevelType.Test)
        {
            selectedLevelType = LevelType.QA;
        }
        else
        {
            selectedLevelType = LevelType.Master;
        }
        
        Start();
    }

    public void LevelNoButtonClicked()
    {
        int value = 0;
        // Text that fails to parse leaves value at 0, so it does nothing, and neither does any
        // non-positive number.
        int.TryParse(levelNoInput.text, out value);
        
        if (value > 0)
        {
            _levelManager.LoadLevel(value, selectedLevelType);
            
            if (BoardManager.Instance.IsMultipleBoard())
            {
                BoardManager.Instance.StartMultipleBoardAnimation((() => { }));
            }
            
            PopupManager.Hide<LevelSelectionPopup>();
        }
    }

    public void CloseButtonClicked()
    {
        PopupManager.Hide<LevelSelectionPopup>();
    }
}
