/*
 * Cheat that closes the cheat popup and spawns the CheatAnimationUI prefab from Resources under
 * the scene object named DialogCanvas.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatCharacterAnimation : BaseCheat
{
	[Inject] private PopupManager _popupManager = null;

	public override void Prepare()
	{
	}

	public override void ApplyCheat()
	{
		_popupManager.Hide<CheatPopup>();
		CheatAnimation cheatAnimationPrefab = Resources.Load<CheatAnimation>("Prefabs/CheatAnimationUI");
		UnityEngine.Object.Instantiate<CheatAnimation>(cheatAnimationPrefab, GameObject.Find("DialogCanvas").transform);
	}
}
