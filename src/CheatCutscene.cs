/*
 * Cheat that plays a cutscene by name, typed into CutsceneName or chosen from one button per
 * cutscene the cutscene manager lists; the last name played is kept in PlayerPrefs.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatCutscene : BaseCheat
{
	[Inject] private CutsceneManager _cutsceneManager;
	[Inject] private PopupManager _popupManager;

	private const string CheatCutsceneKey = "CheatCutsceneKey";

	public override void ApplyCheat()
	{
		string cutsceneName = CheatArgumentHelper.GetStringArgument(this, "CutsceneName");
		this.Play(cutsceneName);
	}

	public override void Prepare()
	{
		// Defaults to gamestart until a cutscene has been played through this cheat.
		string name = PlayerPrefs.GetString(CheatCutsceneKey, "gamestart");
		CheatArgumentHelper.SetStringArgument(this, "CutsceneName", name);

		foreach (CutsceneData cutsceneData in _cutsceneManager.GetCutsceneDataList())
		{
			CheatArgumentHelper.SetButtonArgument(this, cutsceneData.name, () => { this.Play(cutsceneData.name); });
		}
	}

	private void Play(string name)
	{
		// Saved to disk before the cutscene starts, so the name survives an app stop during
		// playback.
		PlayerPrefs.SetString(CheatCutsceneKey, name);
		PlayerPrefs.Save();
		_cutsceneManager.PlayCutsceneByName(name);
		_popupManager.Hide<CheatPopup>();
	}
}
