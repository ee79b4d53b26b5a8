/*
 * Cheat that forces a Crashlytics test crash when applied; no arguments.
 */
using com.calnero.managers.cheatManager;
using Fabric.Crashlytics;


public class CheatCrash : BaseCheat
{
	public override void ApplyCheat()
	{
		Crashlytics.Crash();
	}

	public override void Prepare()
	{
	}
}
