/*
 * Cheat entry holding an injected customer manager; Prepare and ApplyCheat leave all state
 * unchanged.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatCustomer : BaseCheat
{
	#region Zenject
	[Inject] private CustomerManager customerManager;
	#endregion

	#region Public Methods
	public override void Prepare()
	{
	}

	public override void ApplyCheat()
	{
	}
	#endregion
}
