/*
 * Cheat that unlocks the boosters numbered 1 to 5 through the unlock manager and takes no
 * arguments.
 */
using com.calnero.managers.cheatManager;

using Zenject;

public class CheatBoosterUnlock : BaseCheat
{
	#region Zenject
	[Inject] private UnlockManager unlockManager;
	#endregion

	#region Public Methods
	public override void Prepare()
	{
	}

	public override void ApplyCheat()
	{
		// Unlocks run in the order 4, 3, 5, 1, 2.
		this.unlockManager.Unlock(UnlockType.Booster, 4);
		this.unlockManager.Unlock(UnlockType.Booster, 3);
		this.unlockManager.Unlock(UnlockType.Booster, 5);
		this.unlockManager.Unlock(UnlockType.Booster, 1);
		this.unlockManager.Unlock(UnlockType.Booster, 2);
	}
	#endregion
}
