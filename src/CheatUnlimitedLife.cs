/*
 * Cheat that starts or extends limitless lives for a number of seconds, 1800 (30 minutes) by
 * default, and adds a button that ends limitless mode.
 */
using com.calnero.managers;
using com.calnero.managers.cheatManager;
using com.calnero.managers.sceneManager;
using UnityEngine;
using Zenject;

public class CheatUnlimitedLife : BaseCheat
{
    [Inject]
    private LifeManager _lifeManager;

    public override void ApplyCheat()
    {
        _lifeManager.StartOrExtendLimitlessMode(this.GetIntArgument("DurationAsSeconds").Value);
    }

    public override void Prepare()
    {
        this.SetIntArgument("DurationAsSeconds", 1800);
        this.SetButtonArgument("End Limitless Mode", () =>
            _lifeManager.EndLimitlessMode());
    }
}
