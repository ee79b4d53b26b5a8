/*
 * While open, hides the HUD's bottom, left and right areas under key "NoHatPopup", and restores
 * them with that key in OnClose. Close swaps the popup for TasksPopup on the tasks tab. Play hides
 * it, then opens NoLevelPopup when the level exceeds the Master count, LivesPopup with Init(true)
 * at zero lives, or LevelEnterPopup for the current level.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class NoStarPopup : BasePopup
{
	[Inject] private LifeManager _lifeManager;
	[Inject] private SceneResourceHolder _sceneResourceHolder;
	[Inject] private MockScoreManager _mockScoreManager;
	[Inject] private Match3.LevelManager _levelManager;
	
	[SerializeField] private Button PlayButton;
	[SerializeField] private Button CloseButton;

	private void Start()
	{
		CloseButton.onClick.AddListener(Close);
		PlayButton.onClick.AddListener(Play);
		
		_sceneResourceHolder.Hud.HideAllExceptTop("NoHatPopup");
	}

	private void Close()
	{
		PopupManager.Hide<NoStarPopup>();
		PopupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", "TasksTab"));
	}

	private void Play()
	{
		PopupManager.Hide<NoStarPopup>();
		
		if (_mockScoreManager.GetLevel() > _levelManager.GetLevelCount(Match3.LevelType.Master))
		{
			PopupManager.Show<NoLevelPopup>();
		}
		else if (_lifeManager.GetLife() == 0)
		{
			PopupManager.Show<LivesPopup>().Init(true);
		}
		else
		{
			PopupManager.Show<LevelEnterPopup>()
				.Init(_mockScoreManager.GetLevel());
		}
	}

	public override void OnClose()
	{
		base.OnClose();
		
		_sceneResourceHolder.Hud.ShowAllExceptTop("NoHatPopup");
	}
}
