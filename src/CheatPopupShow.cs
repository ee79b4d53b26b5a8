/*
 * Cheat that opens any popup chosen by name. Prepare lists the popup prefab names in a dropdown.
 * ApplyCheat resolves the selected name to a type and calls the popup manager's parameterless
 * generic Show through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.calnero.managers.cheatManager;
using com.calnero.UI.Popup;
using Zenject;

public class CheatPopupShow : BaseCheat
{
    [Inject]
    private PopupManager _popupManager;

    [Inject]
    private PopupPrefabsCollection _popupPrefab;

    private List<string> _availablePopups;

    public override void ApplyCheat()
    {
        var popupToOpen = CheatArgumentHelper.GetDropdownArgument(this, "popup");
        // The prefab name is used as a type name, so a prefab named CheatPopup opens the
        // CheatPopup type.
        var popup = System.Type.GetType(popupToOpen);
        // The empty Type array selects the Show overload that takes no parameters.
        var method = _popupManager.GetType().GetMethod("Show", new System.Type[] { });
        MethodInfo generic = method.MakeGenericMethod(popup);
        generic.Invoke(_popupManager, null);
    }

    public override void Prepare()
    {
        _availablePopups = _popupPrefab.GetPopupPrefabs().Select(p => p.name).ToList();
        this.SetDropdownArgument("popup", _availablePopups);
    }
}
