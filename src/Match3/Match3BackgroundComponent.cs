/*
 * Clicking the board background cancels a selected hammer or rainbow hammer and resets its UI
 * item, except while a tutorial runs.
 */
using UnityEngine;

namespace Match3
{
	public class Match3BackgroundComponent : MonoBehaviour 
	{
		private void OnMouseDown()
		{
			if (BoosterManager.Instance.IsHammerSelected() && !Match3TutorialManager.Instance.HasTutorial())
			{
				BoosterManager.Instance.SetHammerSelection(false);
				BoosterManager.Instance.hammerUIitem.ResetView();
			}
			
			// This check is independent of the one above, so one click can clear both selections.
			if (BoosterManager.Instance.IsRainbowHammerSelected() && !Match3TutorialManager.Instance.HasTutorial())
			{
				BoosterManager.Instance.SetRainbowHammerSelection(false);
				BoosterManager.Instance.rainbowHammerUIitem.ResetView();
			}
		}
	}
}
