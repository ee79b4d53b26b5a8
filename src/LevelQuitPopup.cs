/*
 * Confirmation popup for leaving a level in progress. Init rebuilds one row per current target
 * showing its progress, and Start hides the life info when lives are limitless. Quitting records a
 * failed result and then routes the player by lives left or back to the editor scene.
 */
using com.calnero.managers.inventoryManager;
using FluxCore;
using Google2u;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class LevelQuitPopup : BasePopup
{
    [Inject] private LifeManager _lifeManager;
    [Inject] private LoadingManager _loadingManager;
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private LevelManager _levelManager;

    public GameObject lifeInfoArea;
    public LayoutGroup layout;
    public LevelQuitPopupTargetItem QuitPopupTargetItem;

    public override void OnClose()
    {
        base.OnClose();
        // Sets the time scale back to 1 on close, so the game runs at normal speed once the popup
        // is gone.
        Time.timeScale = 1;
    }

    public void Init()
    {
        foreach (Transform child in layout.transform)
        {
            Destroy(child.gameObject);
        }

        var targets = TargetManager.Instance.currentTargets;

        foreach (TargetModel target in targets)
        {
            LevelQuitPopupTargetItem levelGoal = Instantiate(QuitPopupTargetItem, Vector3.zero, Quaternion.identity,
                layout.transform);
            levelGoal.Init(target);
        }
    }

    protected void Start()
    {
        lifeInfoArea.SetActive(!_lifeManager.IsLimitless);

        if (_lifeManager.IsLimitless)
        {
            // Without the life info area, the popup is shrunk to a height of 650 along its current
            // anchors.
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 650);
        }
    }

    public void CloseButtonClick()
    {
        PopupManager.Hide<LevelQuitPopup>();
    }

    public void ContinueButtonClick()
    {
        PopupManager.Hide<LevelQuitPopup>();
    }

    public void QuitButtonClick()
    {
        PopupManager.Hide<LevelQuitPopup>();
        _levelManager.HideBoard();

        if (_levelManager.IsEditorMode())
        {
            _levelManager.ClearAll();
            SceneManager.LoadSceneAsync("Match3EditorScene");
        }
        else
        {
            _match3ResultTracker.OnMatch3End(
                false,
                LimitManager.Instance.GetRemainingMoves(),
                _levelManager.currentLevelData.moveLimit);

            // Quit and level logs are sent only when at least one move was used, while the failed
            // result above is reported either way.
            if (LimitManager.Instance.AnyMoveUsed())
            {
                MetricsManager.Instance.SendLevelQuitLogs();
                MetricsManager.Instance.SendLevelLogs();
            }

            // With zero lives the player goes to the main scene; otherwise the level entry popup
            // reopens for the same level.
            if (_lifeManager.GetLife() == 0)
            {
                _loadingManager.LoadMainScene();
            }
            else
            {
                PopupManager.Show<LevelEnterPopup>().Init(_levelManager.levelToLoad, true);
            }
        }

    }
}
