/*
 * Cheat that shows the current level from the mock score manager and, when applied, sets a new
 * level, then refreshes the HUD and rechecks booster unlocks.
 */
using com.calnero.managers.cheatManager;

using Zenject;
using UnityEngine;

public class CheatLevel : BaseCheat
{
	#region Zenject
	[Inject] private MockScoreManager _mockScoreManager;
	[Inject] private SceneResourceHolder _sceneResourceHolder;
	#endregion


	#region Public Methods
	public override void Prepare()
	{
		CheatArgumentHelper.SetIntArgument(this, "LevelSet", _mockScoreManager.GetLevel());
	}

	public override void ApplyCheat()
	{
		int? levelSet = CheatArgumentHelper.GetIntArgument(this, "LevelSet");
		// An empty field changes nothing; the HUD refresh and the unlock check are each skipped
		// when their object is absent.
		if (levelSet.HasValue)
		{
			_mockScoreManager.SetLevelCheat(levelSet.Value);
			var hudController = _sceneResourceHolder.Hud;
			if (hudController != null)
			{
				var hud = hudController.GetComponent<Hud>();
				if (hud != null)
				{
					hud.RefreshLevel();
				}
			}
			var mainObj = GameObject.Find("MainObject");
			if (mainObj != null)
			{
				mainObj.GetComponent<MainSceneLoader>().CheckBoosterUnlocks();
			}
		}
	}
	#endregion
}
