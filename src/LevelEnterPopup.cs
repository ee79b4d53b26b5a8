/*
 * A popup shown before a level starts. It shows the level title and targets and three booster
 * toggles, plus a Play or Retry button depending on match3Mode. Init must run before Start, which
 * reads level and match3Mode. After the show animation, CheckTutorial may start at most one
 * booster tutorial. Pressing Play copies the selected boosters into LevelManager and loads the
 * match-3 scene. OnClose uses playButtonClicked to decide whether a plain close returns to the
 * main scene or re-shows the HUD.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using FluxCore;
using Match3;
using Zenject;
using DG.Tweening;
using System.Collections.Generic;
using com.calnero.managers.playfabManager;
using com.calnero.localization;
using System;
using com.calnero.puzzlecafe;

public class LevelEnterPopup : BasePopup
{
	[Inject] private LoadingManager _loadingManager;
	[Inject] private TutorialManager _tutorialManager;
	[Inject] private LocalizationManager _localizationManager;
	[Inject] private GameConfigurationManager _gameConfigurationManager;
	[Inject] private LevelManager _levelManager;
	[Inject] private MockScoreManager _mockScoreManager;
	[Inject] private SceneResourceHolder _sceneResourceHolder;

	[SerializeField] private Button CloseButton;
	[SerializeField] private Button PlayButton;
	[SerializeField] private Button RetryButton;
	[SerializeField] private Text LevelText;
	[SerializeField] private Transform TargetPanel;
	[SerializeField] private LevelTargetItem LevelTargetItemPrefab;
	
    public LevelEnterBoosterItem rainbowBoosterItem;
	public LevelEnterBoosterItem bombFireworkBoosterItem;
	public LevelEnterBoosterItem doublePlaneBoosterItem;

	public GameObject retryAudioSourceObj;

	public Image tutorialFade;
	public TutorialBubbleController tutorialBubble;
	/// <summary>
	/// Shared by all three tutorials; only one runs per CheckTutorial call, and its callback
	/// restores the booster to this parent.
	/// </summary>
	private Transform previousParent;

	private int level;
	private List<TargetData> targets;

	private bool match3Mode;
	/// <summary>
	/// Set before the popup hides so OnClose skips the main-scene load and HUD restore.
	/// </summary>
	private bool playButtonClicked;

	public void Init(int level, bool match3Mode = false)
    {
		this.level = level;
		this.match3Mode = match3Mode;
    }

    public void PreSelectBoosters(List<BoosterType> boosterTypes)
    {
		StartCoroutine(WaitAndPreSelectBoosters(boosterTypes));
    }

	private IEnumerator WaitAndPreSelectBoosters(List<BoosterType> boosterTypes)
    {
		// Preselection is applied one frame later. Types other than these three are ignored.
		yield return null;

		foreach (var boosterType in boosterTypes)
		{
			switch (boosterType)
            {
				case BoosterType.BombAndFirework:
					bombFireworkBoosterItem.PreSelect();
					break;
				case BoosterType.Rainbow:
					rainbowBoosterItem.PreSelect();
					break;
				case BoosterType.DoublePlanes:
					doublePlaneBoosterItem.PreSelect();
					break;
            }
		}
    }

    public override void PlayShowAnimation(Action callback = null)
    {
        // CheckTutorial runs from the base show animation's completion, so the tutorial starts
        // only after the popup has appeared.
        base.PlayShowAnimation(() =>
        {
	        this.CheckTutorial();
        });
    }

	protected void Start()
	{
		CloseButton.onClick.AddListener(CloseButtonClicked);
		PlayButton.onClick.AddListener(PlayButtonClicked);
		RetryButton.onClick.AddListener(RetryButtonClicked);

		bombFireworkBoosterItem.SetType(BoosterType.BombAndFirework);
		doublePlaneBoosterItem.SetType(BoosterType.DoublePlanes);
		rainbowBoosterItem.SetType(BoosterType.Rainbow);

		// Hardness is judged by the score manager's current level, while the number shown is the
		// level passed to Init.
		if (_levelManager.IsHardLevel(_mockScoreManager.GetLevel(), LevelType.Master))
        {
			LevelText.text = _localizationManager.GetLocalizedString("ui.popup.levelenter.title.hardlevel") + " " + level;
		}
		else
        {
			LevelText.text = _localizationManager.GetLocalizedString("ui.popup.levelenter.title.level") + " " + level;
		}

		targets = _levelManager.GetTargetsFor(level, LevelType.Master);
		foreach (var targetData in targets)
		{
			// The false argument lets each target take the panel's layout instead of keeping its
			// world position.
			var newTarget = Instantiate(LevelTargetItemPrefab, TargetPanel, false);
			newTarget.Init(targetData);
		}

		RetryButton.gameObject.SetActive(match3Mode);
		PlayButton.gameObject.SetActive(!match3Mode);

		// Match-3 mode looks up the side panels by name and hides them only when found. Outside
		// that mode the HUD is hidden under a key that OnClose reuses to show it again.
		if(match3Mode)
        {
			var leftPanel = GameObject.Find("LeftPanel");
			if(leftPanel != null)
            {
				leftPanel.SetActive(false);
            }
			var settingsPanel = GameObject.Find("SettingsPanel");
			if (settingsPanel != null)
			{
				settingsPanel.SetActive(false);
			}
		}
		else if (_sceneResourceHolder.Hud != null)
		{
			_sceneResourceHolder.Hud.Hide("LevelEnterPopup_Lock");
		}

		retryAudioSourceObj.SetActive(match3Mode);
	}

	void CheckTutorial()
	{
		tutorialFade.DOKill();
		tutorialFade.gameObject.SetActive(false);
		tutorialBubble.gameObject.SetActive(false);
		// Compared with each booster's configured unlock level (fallbacks 13, 20, 25) and the
		// first match wins. Example: at level 20 with the bomb-and-firework tutorial unfinished,
		// that item is dimmed around and highlighted.
		var tutorialLevel = _mockScoreManager.GetLevel();

		if (tutorialLevel == _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster.Rainbow", 13))
		{
			if (!_tutorialManager.IsTutorialComplete(TutorialDataType.BoosterRainbowUse))
			{
				ShowTutorialFade();
				tutorialBubble.SetText(_localizationManager.GetLocalizedString("puzzle.tutorial.booster.use.rainbow"));
				tutorialBubble.gameObject.SetActive(true);
				tutorialBubble.ShowBubble();

				previousParent = rainbowBoosterItem.transform.parent;
				// Reparented under the fade image so it renders after the overlay, above the
				// dimming.
				rainbowBoosterItem.transform.SetParent(tutorialFade.transform);

				// Invoked by the item's first Enabled click; it undoes the fade, bubble and
				// reparenting and marks the tutorial done.
				rainbowBoosterItem.SetTutorialMode(delegate
				{
					HideTutorialFade();
					tutorialBubble.HideBubble();
					_tutorialManager.CompleteTutorial(TutorialDataType.BoosterRainbowUse);
					rainbowBoosterItem.transform.SetParent(previousParent);
				});
			}
		}
		else if(tutorialLevel == _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster.BombAndFirework", 20))
		{
			if (!_tutorialManager.IsTutorialComplete(TutorialDataType.BoosterBombFireworkUse))
			{
				ShowTutorialFade();
				tutorialBubble.SetText(_localizationManager.GetLocalizedString("puzzle.tutorial.booster.use.bombfirework"));
				tutorialBubble.gameObject.SetActive(true);
				tutorialBubble.ShowBubble();

				previousParent = bombFireworkBoosterItem.transform.parent;
				bombFireworkBoosterItem.transform.SetParent(tutorialFade.transform);

				bombFireworkBoosterItem.SetTutorialMode(delegate
				{
					HideTutorialFade();
					tutorialBubble.HideBubble();
					_tutorialManager.CompleteTutorial(TutorialDataType.BoosterBombFireworkUse);
					bombFireworkBoosterItem.transform.SetParent(previousParent);
				});
			}
		}
		else if (tutorialLevel == _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster.DoublePlanes", 25))
		{
			if (!_tutorialManager.IsTutorialComplete(TutorialDataType.BoosterDoublePlaneUse))
			{
				ShowTutorialFade();
				tutorialBubble.SetText(_localizationManager.GetLocalizedString("puzzle.tutorial.booster.use.doubleplanes"));
				tutorialBubble.gameObject.SetActive(true);
				tutorialBubble.ShowBubble();

				previousParent = doublePlaneBoosterItem.transform.parent;
				doublePlaneBoosterItem.transform.SetParent(tutorialFade.transform);

				doublePlaneBoosterItem.SetTutorialMode(delegate
				{
					HideTutorialFade();
					tutorialBubble.HideBubble();
					_tutorialManager.CompleteTutorial(TutorialDataType.BoosterDoublePlaneUse);
					doublePlaneBoosterItem.transform.SetParent(previousParent);
				});
			}
		}
	}

	private void ShowTutorialFade()
	{
		tutorialFade.gameObject.SetActive(true);
		// Starts fully transparent and fades to half opacity over 0.25 s. DOKill stops a running
		// hide tween whose OnComplete would otherwise deactivate the image.
		tutorialFade.color = new Color(0, 0, 0, 0);
		tutorialFade.DOKill();
		tutorialFade.DOFade(0.5f, 0.25f);
	}

	private void HideTutorialFade()
	{
		tutorialFade.DOKill();
		// The image is deactivated only after the fade-out completes.
		tutorialFade.DOFade(0, 0.25f).OnComplete(() =>
		{
			tutorialFade.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Every item is refreshed whichever booster was bought; each one animates only if its own
	/// count changed.
	/// </summary>
	public void RefreshViewsAfterBuy()
	{
		bombFireworkBoosterItem.RefreshAfterBuy();
		doublePlaneBoosterItem.RefreshAfterBuy();
		rainbowBoosterItem.RefreshAfterBuy();
	}

	#region Events

	private void CloseButtonClicked()
	{
        PopupManager.Hide<LevelEnterPopup>();
	}

	private void PlayButtonClicked()
	{
		playButtonClicked = true;

		PopupManager.Hide<LevelEnterPopup>();

        _levelManager.levelToLoad = _mockScoreManager.GetLevel();
		// Cleared first so selections from an earlier entry do not carry over.
		_levelManager.selectedBoostersToLoad.Clear();
		if (bombFireworkBoosterItem.IsSelected())
		{
			_levelManager.selectedBoostersToLoad.Add(BoosterType.BombAndFirework);
		}
		if (doublePlaneBoosterItem.IsSelected())
		{
			_levelManager.selectedBoostersToLoad.Add(BoosterType.DoublePlanes);
		}
		if (rainbowBoosterItem.IsSelected())
		{
			_levelManager.selectedBoostersToLoad.Add(BoosterType.Rainbow);
		}

		_loadingManager.LoadMatch3Scene();
	}

	private void RetryButtonClicked()
    {
		PlayButtonClicked();
	}

	#endregion

	/// <summary>
	/// When the popup closes without playing, match-3 mode returns to the main scene; otherwise the
	/// HUD hidden in Start is shown again.
	/// </summary>
	public override void OnClose()
	{
		base.OnClose();
		if(!playButtonClicked)
		{
			if(match3Mode)
			{
				_loadingManager.LoadMainScene();
			}
			else if (_sceneResourceHolder.Hud != null)
			{
				_sceneResourceHolder.Hud.Show("LevelEnterPopup_Lock");
			}
		}
	}
}
