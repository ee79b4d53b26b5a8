/*
 * Forces a customer group to spawn, passing false, and completes at once without waiting for it.
 */
using Zenject;

public class SpawnCustomer : CutsceneCommand
{
    [Inject]
    private CustomerManager _customerManager;

    public override void Start()
    {
        base.Start();
        _customerManager.ForceSpawnCustomerGroup(false);
        Complete();
    }
}
