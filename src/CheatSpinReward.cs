/*
 * Cheat that exposes each spin package's weight as an int argument keyed by the package name and
 * writes the edited weights back to the packages.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatSpinReward : BaseCheat
{
    [Inject]
    private SpinManager _spinManager;

    public override void Prepare()
    {
        // Packages with the same name share one key, so the last one's weight is shown and every
        // one of them gets the same value on apply.
        foreach (var package in _spinManager.SpinPackageCollection.Packages)
        {
            this.SetIntArgument(package.Name, package.Weight);
        }
    }

    public override void ApplyCheat()
    {
        foreach (var package in _spinManager.SpinPackageCollection.Packages)
        {
            package.Weight = this.GetIntArgument(package.Name).Value;
        }
    }
}
