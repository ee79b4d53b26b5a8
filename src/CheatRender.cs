/*
 * Cheat that shows or hides every MapAreaComponent object according to the EnableAreas flag, which
 * starts as true.
 */
using com.calnero.managers;
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatRender : BaseCheat
{
    [Inject]
    private PopupManager _popupManager;

    [Inject]
    private SpinManager _spinManager;

    public override void ApplyCheat()
    {
        bool activestateareas = CheatArgumentHelper.GetBoolArgument(this, "EnableAreas").Value;
        // FindObjectsOfTypeAll also returns inactive objects, so areas hidden earlier can be shown
        // again.
        var allBasicTerrainRenderers = Resources.FindObjectsOfTypeAll(typeof(MapAreaComponent));
        foreach (MapAreaComponent mapArea in allBasicTerrainRenderers)
        {
            mapArea.gameObject.SetActive(activestateareas);
        }
    }

    public override void Prepare()
    {
        this.SetBoolArgument("EnableAreas", true);

    }
}
