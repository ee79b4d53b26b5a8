/*
 * Cheat that edits two PlayerPrefs entries, a comeback flag and an interval in seconds: Prepare
 * copies them into the Active and Interval(Seconds) arguments, and ApplyCheat writes them back.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatComebackReward : BaseCheat
{
	[Inject] private PopupManager _popupManager;

	private const string ComebackCheat = "ComebackCheat";
	private const string ComebackCheatInterval = "ComebackCheatInterval";

	public override void Prepare()
	{
		// GetInt yields 0 for a missing key, so a fresh install shows 0 and Active off.
		CheatArgumentHelper.SetStringArgument(this, "Interval(Seconds)", PlayerPrefs.GetInt(ComebackCheatInterval).ToString());
		if (PlayerPrefs.GetInt(ComebackCheat) == 0)
		{
			CheatArgumentHelper.SetBoolArgument(this, "Active", false);
		}
		else
		{
			CheatArgumentHelper.SetBoolArgument(this, "Active", true);
		}
	}

	public override void ApplyCheat()
	{
		_popupManager.Hide<CheatPopup>();

		// A null Active counts as false; switching off keeps the stored interval, and a
		// non-numeric interval makes int.Parse throw before anything is saved.
		if (CheatArgumentHelper.GetBoolArgument(this, "Active").GetValueOrDefault())
		{
			int clock = int.Parse(CheatArgumentHelper.GetStringArgument(this, "Interval(Seconds)"));
			PlayerPrefs.SetInt(ComebackCheat, 1);
			PlayerPrefs.SetInt(ComebackCheatInterval, clock);
		}
		else
		{
			PlayerPrefs.SetInt(ComebackCheat, 0);
		}
	}
}
