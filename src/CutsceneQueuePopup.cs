/*
 * Plays the cutscene named by the first Quick data entry, then hides itself at once. If another
 * cutscene is running, the named one is chained to that cutscene's OnComplete instead of starting
 * now.
 */
using UnityEngine;
using Zenject;

public class CutsceneQueuePopup : BasePopup
{
	[Inject] private CutsceneManager _cutsceneManager;

	private void Start()
	{
		var cutsceneName = Data.Quick[0].ToString();
		if (_cutsceneManager.IsAnyCutsceneRunning())
		{
			Debug.LogWarning("Popup başka bir cutscene'in başlaması ile kapandığı için " + cutsceneName + " şimdiki cutscene bitince oynatılacak.");
			_cutsceneManager.currentCutscene.OnComplete.Then(() => _cutsceneManager.PlayCutsceneByName(cutsceneName));
		}
		else
		{
			_cutsceneManager.PlayCutsceneByName(cutsceneName);
		}

		PopupManager.Hide<CutsceneQueuePopup>();
	}
}
