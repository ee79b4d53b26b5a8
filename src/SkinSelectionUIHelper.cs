/*
 * Opens the skin selection UI for one skin controller or for a skin set. It hides the HUD except
 * the entry named after SkinSelectionUIController. It creates the UI from a Resources prefab under
 * the injected main canvas only when none exists, and updates go to the existing UI. The selection
 * signal is raised each time a new UI is created.
 */
using UnityEngine;
using Zenject;
using com.dravinex.core.Extension;
using System.Collections.Generic;

public class SkinSelectionUIHelper : MonoBehaviour {
    [Inject] SkinSelectionSignal _skinSelectionSignal;

    [Inject(Id = "MainUI")]
    Canvas _uiCanvas;

    [Inject]
    HudController _hudController;

    SkinSelectionUIController _uiController;
	
    public void StartSkinSelection(MapItemSkinController skinController) {
        HideHud();
        CreateOrSetController();

        _uiController.SetData(skinController);
    }

    public void StartSkinSetSelection(List<MapItemSkinController> skinControllerList, SkinSetData skinSetData) {
        HideHud();
        CreateOrSetController();

        _uiController.SetData(skinControllerList, skinSetData);
    }

    public void UpdateSkinSelection(MapItemSkinController skinController) {
        // Unity object truthiness: a destroyed UI counts as absent, so the update is skipped.
        if (_uiController) {
            _uiController.UpdateSkinController(skinController);
        }
    }

    void HideHud() {
        _hudController.HideAllExceptTop(nameof(SkinSelectionUIController));
    }

    void CreateOrSetController() {
        // The Unity null check treats a destroyed UI as missing, so a new one is then loaded,
        // instantiated and signalled again.
        if (_uiController != null) {
            return;
        }

        SkinSelectionUIController skinPopupController_prefab = Resources.Load<SkinSelectionUIController>("Prefabs/MapUI/SkinSelectionUI");
        _uiController = Instantiate(skinPopupController_prefab, _uiCanvas.transform);
        // Raised only on creation, so further selections while the UI exists do not signal again.
        _skinSelectionSignal.EnterSelection();
    }
}
