/*
 * In-game settings panel. It opens and closes the panel, and shows the enable or disable buttons
 * for music and sound to match the injected sound manager. Both the Escape key (only in the scene
 * named Match3Scene) and the exit button pass through CanExit and then AskOrExit. AskOrExit shows
 * a quit confirmation popup if a move was used, and otherwise loads the main scene directly.
 */
using UnityEngine;
using Zenject;
using com.calnero.sounds;
using DG.Tweening;
using UnityEngine.SceneManagement;
using com.calnero.managers.cheatManager;
using UnityEngine.UI;

namespace Match3
{
	public class SettingsPanel : MonoBehaviour 
	{
		//Injects
		[Inject] private PopupManager _popupManager;
		[Inject] private LoadingManager _loadingManager;
		[Inject] private SoundManager _soundManager;
		[Inject] private CheatManager _cheatManager;

		public Button SettingsButtonPassive;
		public Button SettingsButtonActive;
		public Button EnableMusicButton;
		public Button DisableMusicButton;
		public Button EnableSoundButton;
		public Button DisableSoundButton;

		public Button ExitButton;

		public GameObject ActivePanel;

		protected void Update() 
		{
            // Early return, so the key checks run only on frames where some key was pressed.
            if (!Input.anyKeyDown)
                return;

			if (Input.GetKeyDown(KeyCode.Escape) && CanExit() && !_loadingManager.IsLoading())
                if (SceneManager.GetActiveScene().name == "Match3Scene")
                {
                    // Prevents Escape from opening a second quit popup while one is already open.
                    if (_popupManager.IsOpen<LevelQuitPopup>())
                        return;

                    AskOrExit();
                }
		}

		public void OpenSettingsPanel()
		{
			ActivePanel.SetActive(true);
			SettingsButtonPassive.gameObject.SetActive(false);
			SettingsButtonActive.gameObject.SetActive(true);

			// Each pair shows exactly one button: the enable button when the setting is off, and
			// the disable button when it is on.
			EnableMusicButton.gameObject.SetActive(!_soundManager.MusicEnable);
			EnableSoundButton.gameObject.SetActive(!_soundManager.SoundEnable);
			DisableMusicButton.gameObject.SetActive(_soundManager.MusicEnable);
			DisableSoundButton.gameObject.SetActive(_soundManager.SoundEnable);
		}

		public void CloseSettingsPanel()
		{
			ActivePanel.SetActive(false);
			SettingsButtonPassive.gameObject.SetActive(true);
			SettingsButtonActive.gameObject.SetActive(false);
		}
	
		public void EnableMusic()
		{
			// Toggling music also opens the debug UI when the cheat manager allows cheating.
			if (_cheatManager.CanCheat())
			{
				DebugManager.Instance.ShowDebugUI();
			}
			_soundManager.MusicEnable = true;
		
			EnableMusicButton.gameObject.SetActive(false);
			DisableMusicButton.gameObject.SetActive(true);
		}

		public void DisableMusic()
		{
			if (_cheatManager.CanCheat())
			{
				DebugManager.Instance.ShowDebugUI();
			}
			_soundManager.MusicEnable = false;

			EnableMusicButton.gameObject.SetActive(true);
			DisableMusicButton.gameObject.SetActive(false);
		}

		public void EnableSound()
		{
			_soundManager.SoundEnable = true;

			EnableSoundButton.gameObject.SetActive(false);
			DisableSoundButton.gameObject.SetActive(true);
		}

		public void DisableSound()
		{
			_soundManager.SoundEnable = false;

			EnableSoundButton.gameObject.SetActive(true);
			DisableSoundButton.gameObject.SetActive(false);
		}

		public void Exit()
		{
			if (CanExit())
			{
				CloseSettingsPanel();

				AskOrExit();
			}
		}

		private void AskOrExit()
		{
			if (LimitManager.Instance.AnyMoveUsed())
			{
				// Time is frozen 0.275 s after the popup is requested, not immediately, so
				// anything running in that interval still advances before timeScale becomes zero.
				DOTween.Sequence().AppendInterval(0.275f).OnComplete(() => {
					Time.timeScale = 0;
				});
				var popup = _popupManager.Show<LevelQuitPopup>();
				popup.Init();
			}
			else
			{
				_loadingManager.LoadMainScene();			
			}
		}

		private bool CanExit()
		{
			// Leaving is blocked during a tutorial and once the board state is Complete or Fail.
			return 	!Match3TutorialManager.Instance.HasTutorial() && 
					StateManager.Instance.state != BoardState.Complete && 
					!(StateManager.Instance.state == BoardState.Fail);
		}
	}
}
