/*
 * Popup that lists every cheat held by the CheatManager as a button in a scroll view, each wired
 * to the shared CheatView. The manager may not be ready when Start runs. In that case a coroutine
 * waits for activation before building the list; otherwise the list is built at once. The close
 * button hides this popup through the popup manager.
 */
using System.Collections.Generic;
using com.calnero.managers;
using com.calnero.managers.cheatManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CheatPopup : BasePopup
{
    [SerializeField]
    private Button CloseButton;

    [SerializeField]
    private ScrollRect ScrollView;

    [SerializeField]
    private CheatView CheatView;

    [SerializeField]
    private CheatButtonItem CheatListItemPrefab;

    [Inject]
    CheatManager _cheatManager;

    [Inject]
    private LogManager _logManager;

    private List<BaseCheat> _cheatItems;

    private void Start()
    {
        this._logManager.logAction(0, 0, null, null, 0, string.Empty, FluxCore.LogPriority.NORMAL);
        CloseButton.onClick.AddListener(OnCloseButtonClicked);

        if (BaseManager<CheatManager>.IsManagerActiveAndReady())
        {
            GenerateCheatList();
        }
        else
        {
            StartCoroutine(BaseManager<CheatManager>.WaitForActivation(GenerateCheatList));
        }
    }

    private void GenerateCheatList()
    {
        // Items are parented under the viewport's first child, which serves as the scroll content.
        var contentTransform = ScrollView.viewport.GetChild(0);
        _cheatItems = _cheatManager.CheatList;
        for (int i = 0; i < _cheatItems.Count; i++)
        {
            // One item per cheat, each bound to the same CheatView.
            var item = Instantiate<CheatButtonItem>(CheatListItemPrefab, contentTransform);
            item.SetCheat(_cheatItems[i], CheatView);
        }
    }

    private void OnCloseButtonClicked()
    {
        this.PopupManager.Hide<CheatPopup>();
    }

}
