/*
 * Cheat exposing a button that resets the social interaction manager's temporary gift data;
 * applying it does nothing.
 */
using com.calnero.managers.cheatManager;
using Zenject;

public class CheatGift : BaseCheat
{
	#region Zenject
	[Inject] private SocialInteractionManager _socialInteractionManager;
	#endregion

	#region Public Methods
	public override void Prepare()
	{
		CheatArgumentHelper.SetButtonArgument(this, "Clear Gift Counters", _socialInteractionManager.ResetGiftTempData);
	}

	public override void ApplyCheat()
	{
	}
	#endregion
}
