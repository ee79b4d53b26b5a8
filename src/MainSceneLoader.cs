/*
 * Drives main scene startup in a coroutine. It blocks item interaction, waits for quest activation
 * and skin data, and starts loading all areas once area and item data are ready. It then waits for
 * area loading and pending atlases before firing the scene-ready signal. Once only this scene is
 * loaded it spawns characters and runs level-based start logic. It then shows the HUD, rebounds
 * quest time entries, fires the completion signal and restores interaction. Level 1 plays the
 * opening cutscene; later levels handle quests, boosters, comeback and offers, plus rating and
 * tester prompts after a win.
 */
using System.Collections;
using System.Linq;
using com.calnero.managers;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using com.calnero.quests;
using com.calnero.RateApp;
using com.calnero.sounds;
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;
using com.calnero.puzzlecafe;
using Calnero.AssetBundles.ConditionalLoader;
using Match3;
using UnityEngine.SceneManagement;
using Zenject;
using PlayerPrefs = UnityEngine.PlayerPrefs;

public class MainSceneLoader : MonoBehaviour
{
    /// <summary>
    /// Static, so the in-game state is logged only on the first main scene start of the app run.
    /// </summary>
    private static bool _isStateLogged;
    
    public IsometricCameraController isometricCameraController;
    [Inject] private LogManager _logManager;
    [Inject] private AreaLoader _areaLoader;
    [Inject] private ItemDataManager _itemDataManager;
    [Inject] private ExtendedQuestManager _extendedQuestManager;
    [Inject] private CharacterManager _characterManager;
    [Inject] private SceneReadySignal _sceneReadySignal;
    [Inject] private PopupManager _popupManager;
    [Inject] private CustomerManager _customerManager;
    [Inject] private UnlockManager _unlockManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private CutsceneManager _cutsceneManager;
    [Inject] private TutorialManager _tutorialManager;
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private GameConfigurationManager _gameConfigurationManager;
    [Inject] private AtlasManager _atlasManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private Match3.LevelManager _levelManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private SoundManager _soundManager;
    [Inject] private ItemInteractionManager _itemInteractionManager;
    [Inject] private QuestManager _questManager;
    [Inject] private SkinInfoManager _skinInfoManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private SpecialOfferManager _specialOfferManager;
    [Inject] private RateAppManager _rateAppManager;
    [Inject] private AreaDataManager _areaDataManager;
    [Inject] private MainSceneLoaderCompleteSignal _mainSceneLoaderCompleteSignal;
    [Inject] private IdleManager _idleManager;
    [Inject] private CharacterInfoManager _characterInfoManager;
    [Inject] private ComebackManager _comebackManager;

    /// <summary>
    /// Set by the area-loading callback and polled by Start; it only goes from false to true.
    /// </summary>
    private bool _isAreaLoaded;
    
    private IEnumerator Start()
    {
        // The same key is passed to EnableInteraction at the end of LoginAndStart, which lifts
        // this block.
        _itemInteractionManager.DisableInteraction("MainSceneLoader");
        Application.targetFrameRate = 30;
        yield return ExtendedQuestManager.WaitForActivation();

        yield return new WaitUntil(() => _skinInfoManager.IsReady());
        _mockScoreManager.Submit();    // Creates a new score data on startup

        // Not yielded: the readiness wait and area loading run alongside Start, which later waits
        // on _isAreaLoaded.
        this.WaitUntilWithCallback(() => _areaDataManager.IsReady() && _itemDataManager.IsReady(), () =>
        {
            this.WaitWithCallback(_areaLoader.LoadAllAreas(), () => { _isAreaLoaded = true; });
        });

        
        _levelManager.levelToLoad = 1;

        yield return new WaitUntil(() => _isAreaLoaded);
        // Three-frame pauses around the atlas wait make the signal fire at least six frames after
        // areas finish loading.
        yield return new WaitForFrame(3);
        
        yield return new WaitWhile(() => _atlasManager.GetLoadingAtlasCount() > 0);
        
        yield return new WaitForFrame(3);
        
        _sceneReadySignal.Fire();
        
        yield return new WaitWhile(() => SceneManager.sceneCount > 1);

        LoginAndStart();
    }
    
    private void CreateCharacters()
    {
        foreach (var characterInfo in _characterInfoManager.GetCharacters())
        {
            // Customers are skipped, as are characters with no spawn idle for their numeric Id;
            // int.Parse throws if an Id is not numeric.
            if (characterInfo.IsCustomer || !_idleManager.TryFindSpawnIdle(int.Parse(characterInfo.Id), out var idleData))
                continue;
            // Each remaining character is spawned by starting the cutscene named in its idle data.
            _cutsceneManager.GetCutscene(idleData.CutsceneName).Start();
        }
        
        _customerManager.StartWorking();
        // Centres the camera on Meg, creating that character if needed, before enabling camera
        // input.
        isometricCameraController.MoveTo(_characterManager.CreateOrGetCharacter("Meg").transform.position, 0);
        isometricCameraController.SetUserInteraction(true);
    }
    
    private void LoginAndStart()
    {
        if (!_isStateLogged)
        {
            _logManager.logState(LogDataInstance.LogState.IN_GAME);
            _isStateLogged = true;
        }

        StandardStart();
        var hudCanvasGroup = _sceneResourceHolder.Hud.GetComponent<CanvasGroup>();
        hudCanvasGroup.alpha = 1;
        hudCanvasGroup.interactable = true;
        _timeManager.reboundAllTimeEntries(_extendedQuestManager.gameObject);
        
        _mainSceneLoaderCompleteSignal.Fire();
        _itemInteractionManager.EnableInteraction("MainSceneLoader");
        
    }
    
    private void StandardStart()
    {
        CreateCharacters();

        // Level 1 only plays the opening cutscene and skips the quest, booster, comeback, offer
        // and rating checks below.
        if (_mockScoreManager.GetLevel() == 1)
        {
            _cutsceneManager.PlayCutsceneByName("gamestart");
        }
        else
        {
            // Booster unlock checks run only when no next quest was activated.
            if (!_extendedQuestManager.ActivateNextQuest())
                CheckBoosterUnlocks();
            
            if (_comebackManager.IsRewardReady())
            {
                // Run as a coroutine so the comeback popup is queued only after all cutscenes
                // finish.
                StartCoroutine(ShowComebackPopup());
            }

            if (!_specialOfferManager.HaveActiveOffer())
            {
                _specialOfferManager.RequestNewSpecialOffer();
            }
            
            // Takes the result with the highest sessionIndex; a win there is traced as a level-up
            // for the rate-app logic.
            var lastMatch3Result = _match3ResultTracker.GetSessionResults().OrderBy(r => r.sessionIndex).LastOrDefault();
            if (lastMatch3Result != null && lastMatch3Result.isWin)
            {
                _rateAppManager.TraceTriggerAction("LevelUp", true);

                // The tester popup needs the config flag, a level above 100, no earlier showing in
                // PlayerPrefs and no running cutscene. The key stores the app version and is saved
                // at once, so the popup is not offered again after a restart.
                if (_gameConfigurationManager.GetBoolConfiguration("showTesterApply", false) && _mockScoreManager.GetLevel() > 100
                    && !PlayerPrefs.HasKey("ShowBecomeTester")
                    && !_cutsceneManager.IsAnyCutsceneRunning())
                {
                    _popupManager.Queue<BecomeTesterPopup>(null, null);
                    PlayerPrefs.SetString("ShowBecomeTester", Application.version);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    private IEnumerator ShowComebackPopup()
    {
        yield return new WaitWhile(_cutsceneManager.IsAnyCutsceneRunning);
        _popupManager.Queue<ComebackPopup>(null, null);
    }

    /// <summary>
    /// Runs all five boosters through the unlock-and-grant check first, then through the
    /// claim-popup check.
    /// </summary>
    public void CheckBoosterUnlocks()
    {   
        CheckTutorialBoosterAdd(BoosterType.Hammer, TutorialDataType.HammerTutorial);
        CheckTutorialBoosterAdd(BoosterType.Rainbow);
        CheckTutorialBoosterAdd(BoosterType.RainbowHammer, TutorialDataType.RainbowHammerTutorial);
        CheckTutorialBoosterAdd(BoosterType.BombAndFirework);
        CheckTutorialBoosterAdd(BoosterType.DoublePlanes);

        CheckTutorialBoosterReward(BoosterType.Hammer, TutorialDataType.BoosterHammerClaim);
        CheckTutorialBoosterReward(BoosterType.Rainbow, TutorialDataType.BoosterRainbowClaim);
        CheckTutorialBoosterReward(BoosterType.RainbowHammer, TutorialDataType.BoosterRainbowHammerClaim);
        CheckTutorialBoosterReward(BoosterType.BombAndFirework, TutorialDataType.BoosterBombFireworkClaim);
        CheckTutorialBoosterReward(BoosterType.DoublePlanes, TutorialDataType.BoosterDoublePlaneClaim);
    }

    private void CheckTutorialBoosterAdd(BoosterType booster, TutorialDataType tutorialDataType = TutorialDataType.None)
    {
        // The config key is the prefix plus the enum name, e.g. UnlockLevel.Booster.Hammer; with
        // no config the threshold is 50000.
        var boosterUnlockLevel = _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster." + booster, 50000);
        // Unlock applies at any level at or past the threshold, so a player who passed it already
        // still gets the booster unlocked.
        if (_mockScoreManager.GetLevel() >= boosterUnlockLevel && !_unlockManager.IsUnlocked(UnlockType.Booster, (int)booster))
        {
            _unlockManager.Unlock(UnlockType.Booster, (int)booster);
        }

        // One free booster is given only at exactly the unlock level, when its tutorial, if any,
        // is incomplete and none are held. Example: threshold 12 at level 12 with 0 held grants 1;
        // at level 13 nothing is given.
        if (_mockScoreManager.GetLevel() == boosterUnlockLevel &&
            (tutorialDataType == TutorialDataType.None || !_tutorialManager.IsTutorialComplete(tutorialDataType)))
        {
            if (_inventoryManager.GetValue(ExchangeType.Booster, (int)booster) == 0)
            {
                _inventoryManager.Process(
                    new ExchangeData(ExchangeType.Booster, (int)booster, 1),
                    reasonId: LogDataInstance.LogAction.UNLOCK_BOOSTER,
                    reasonItemId: (int)booster);
            }
        }
    }

    private void CheckTutorialBoosterReward(BoosterType booster, TutorialDataType tutorialDataType)
    {
        var boosterUnlockLevel = _gameConfigurationManager.GetIntConfiguration("UnlockLevel.Booster." + booster, 50000);
        // Past the unlock level with the claim tutorial incomplete, the popup shows on each main
        // scene start until that tutorial completes.
        if (_mockScoreManager.GetLevel() > boosterUnlockLevel && !_tutorialManager.IsTutorialComplete(tutorialDataType))
        {
            var popup = _popupManager.Show<BoosterClaimPopup>();
            popup.Init(booster);
        }
    }
}
