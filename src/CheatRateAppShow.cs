/*
 * Cheat with no arguments that calls the rate-app manager's RequestTrigger with true.
 */
using com.calnero.managers.cheatManager;
using com.calnero.RateApp;
using Zenject;

public class CheatRateAppShow : BaseCheat
{
    [Inject]
    private RateAppManager _rateAppManager;

    public override void ApplyCheat()
    {
        _rateAppManager.RequestTrigger(true);
    }

    public override void Prepare()
    {
        // No argument
    }
}
