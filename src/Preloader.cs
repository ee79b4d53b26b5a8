/*
 * Runs the startup sequence of the preloader scene. It wires manager handlers, then waits for the
 * core managers, asset bundles, area templates and a pass that pre-analyzes types for injection,
 * and then additively loads MainScene and waits for its ready signal. Callbacks and coroutines
 * fill weighted stages in _startupProgress, and ProgressUpdate turns them into slider tweens every
 * 0.1 s. When MainScene is ready, timings and counters are logged as one action and the play
 * button appears. Pressing it fades to black, hands the fade image to MainScene's canvas and
 * unloads the preloader scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FluxCore;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using FluxCore.Social;
using Fabric.Crashlytics;
using Calnero.AssetBundles.ConditionalLoader;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using com.calnero.localization;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using com.calnero.utils;

using Zenject;

using Object = UnityEngine.Object;
using Firebase;
using System.Linq;

public class Preloader : MonoBehaviour
{
    #region Injected Parameters

    // Core
    [Inject] FluxManager _fluxManager;
    [Inject] LogManager _logManager;
    [Inject] DataManager _dataManager;
    [Inject] ConnectionManager _connectionManager;

    // Manager
    [Inject] InventoryManager _inventoryManager;
    [Inject] ExchangeManager _exchangeManager;
    [Inject] ScoreExchangeHandler _scoreExchangeHandler;
    [Inject] UnlimitedLifeExchangeHandler _unlimitedLifeExchangeHandler;
    [Inject] BoosterExchangeHandler _boosterExchangeHandler;
    [Inject] LifeManager _lifeManager;
    [Inject] TimeManager _timeManager;
    [Inject] LoadingManager _loadingManager;
    [Inject] AreaDataManager _areaDataManager;
    [Inject] CharacterInfoManager _characterInfoManager;
    [Inject] PopupManager _popupManager;
    [Inject] MessageManager _messageManager;
    [Inject] GameConfigurationManager _gameConfigurationManager;
    [Inject] SocialApiManager _socialApiManager;
    [Inject] LocalizationManager _localizationManager;
    [Inject] QuestManager _questManager;
    [Inject] SocialInteractionManager _socialInteractionManager;
    [Inject] SpecialOfferManager _specialOfferManager;
    [Inject] SceneReadySignal _sceneReadySignal;

    /// <summary>
    /// Set true once MainScene reports ready; public and static, so it can be read without a
    /// Preloader reference.
    /// </summary>
    public static bool CanShowConflictPopup;

    #endregion

    #region UI 

    public Text loading;
    public Text fluxId;
    public Slider loadingSlider;
    public Button playButton;
    public VendorConnectionButton facebookButton;
    public GameObject Camera;
    public GameObject Canvas;
    public Image Fade;
    public Animator BackgroundAnimator;
    public Animator CanvasAnimator;

    #endregion

    #region Private Variables 

    private AssetBundleManager _assetBundleManager;
    private AssetBundleManagerStatusSignal _bundleSignal;

    /// <summary>
    /// Each entry holds {fraction done, weight}. The weights sum to 75, so bundles, at 60, dominate
    /// the bar.
    /// </summary>
    private readonly Dictionary<string, float[]> _startupProgress = new Dictionary<string, float[]>
    {
        { "area_loading", new float[] { 0, 1 } },
        { "flux", new float[] { 0, 2 } },
        { "data", new float[] { 0, 3 } },
        { "friend", new float[] { 0, 2 } },
        { "injection", new float[] { 0, 1 } },
        { "bundles", new float[] { 0, 60 } },
        { "mainscene", new float[] { 0, 6 } },
    };

    private bool _isListeningBundles;
    private bool isListeningSceneReadySignal;
    private bool _isDataLocalReady;
    /// <summary>
    /// Set in Awake when the buffer file cannot be allocated; Start then hides the slider and
    /// stops.
    /// </summary>
    private bool _blockLoading;

    /// <summary>
    /// Stays at -1 until StartCachingAreas counts the areas, so the WaitUntil for zero cannot pass
    /// before caching has started.
    /// </summary>
    private int _areaLeft = -1;

    /// <summary>
    /// These counters are only reported in the loading stats log.
    /// </summary>
    private int _pauseCount;
    private int _downloadedFileSize;
    private int _fluxInitRequestCount;
    private int _dataInitRequestCount;

    #endregion

    #region Zenject
    /// <summary>
    /// Zenject method injection. Both buttons stay hidden until OnMainSceneReady shows them.
    /// </summary>
    [Inject]
    public void Construct(AssetBundleManagerStatusSignal bundleSignal, AssetBundleManager assetBundleManager)
    {
        _bundleSignal = bundleSignal;
        _assetBundleManager = assetBundleManager;

        playButton.gameObject.SetActive(false);
        facebookButton.gameObject.SetActive(false);
        playButton.onClick.AddListener(OnPlayButtonClicked);
    }
    #endregion

    private void PrepareParameters()
    {
        // Keeps the screen awake for the whole load.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _connectionManager.ConnectionCheckPeriod = 5;

        LogManager.SetFluxLogReasonCodes(LogCommonCodes.FluxReasonCodes);
        LogManager.setExtraHandler(new LogExtraHandler());
        LogManagerExtensions.SetTorrerenLogReasonCodes(LogCommonCodes.TorrerenReasonCodes);
        _logManager.addLogger(new CrashlyticsWrapper(_fluxManager, _connectionManager));

        _socialApiManager.AllowCreate = false;
        _socialApiManager.AddDelegate(new VendorController(new VendorHandler(_popupManager, _inventoryManager, _gameConfigurationManager), true));

        _exchangeManager.AddHandler(_scoreExchangeHandler);
        _exchangeManager.AddHandler(_boosterExchangeHandler);
        _exchangeManager.AddHandler(_unlimitedLifeExchangeHandler);

        _inventoryManager.AddHandler(new ScoreInventoryHandler());
        _inventoryManager.AddHandler(new BoosterInventoryHandler());

        _inventoryManager.levelGetter = new LevelGetter();
        // Registers each TaskTypes value under its name, with the type of the same name found by
        // Type.GetType, which gives null when no such type is found.
        foreach (TaskTypes type in Enum.GetValues(typeof(TaskTypes)))
        {
            com.calnero.core.objective.TaskFactory.RegisterTaskType(type.ToString(), Type.GetType(type.ToString()));
        }

        // These static events are removed again in OnDestroy.
        ServerStatusHandler.onConnectionLoss += OnConnectionLoss;
        DataManager.OnDataError += OnDataError;
        DataManager.OnLocalReady += OnDataLocalReady;

        // All fractions are still 0 here, so the slider starts at 0.15.
        loadingSlider.value = GetProgress();
    }

    private void StartCachingAreas()
    {
        // Each finished template lowers the count. With 4 areas, the first completion leaves 3,
        // giving 1 - 3/4 = 0.25 for the stage.
        _areaLeft = _areaDataManager.GetAreaList().Count;
        var totalAreaCount = _areaLeft;

        foreach (var area in _areaDataManager.GetAreaList())
        {
            StartCoroutine(area.LazyLoadTemplate(() =>
            {
                _areaLeft -= 1;
                _startupProgress["area_loading"][0] = 1f - ((float)_areaLeft / totalAreaCount);
            }));
        }
    }

    private void Awake()
    {
        // On failure, local loading, sending and backup are turned off and JSON writes are
        // disabled, and Start stops right after PrepareParameters.
        if (!DiskUtils.AllocateBufferFile())
        {
            Debug.LogError("Buffer file cannot allocated");

            DataManager dataManager = SingletonComponent<DataManager>.Instance;
            dataManager.enableLoadData = false;
            dataManager.enableSendData = false;
            dataManager.enableBackUp = false;
            JsonSupport.EnableWrite = false;

            _blockLoading = true;
        }
    }

    protected IEnumerator Start()
    {
        TimerHelper.StartTimer("TotalDuration");
        TimerHelper.StartTimer("FluxInit");
        TimerHelper.StartTimer("DataInit");

        // Started before PrepareParameters, so a blocked load can stop it again.
        var progressUpdate = StartCoroutine(ProgressUpdate());

        TimerHelper.StartTimer("PrepareParameters");
        PrepareParameters();
        TimerHelper.EndTimer("PrepareParameters");

        if (_blockLoading)
        {
            CanvasAnimator.enabled = false;
            StopCoroutine(progressUpdate);

            loadingSlider.gameObject.SetActive(false);

            yield break;
        }

        // These waits run in parallel, and each callback marks its own stage complete. Area
        // caching starts once AreaDataManager reports ready.
        StartCoroutine(FluxManager.WaitForActivation(OnFluxManagerReady));
        StartCoroutine(DataManager.WaitForActivation(OnDataManagerReady));
        StartCoroutine(SocialInteractionManager.WaitForActivation(OnSocialInteractionManagerReady));
        this.WaitUntilWithCallback(() => (_areaDataManager.IsReady()), StartCachingAreas);

        // Lets OnDestroy remove only a subscription that was made.
        _isListeningBundles = true;
        _bundleSignal += AssetStatusUpdated;
        yield return _assetBundleManager.WaitForActivation();

        // Runs only after the asset bundle manager has activated.
        PreAnalyzeInjections();

        // Waits for every area template, then for the quest, time, social and offer managers.
        yield return new WaitUntil(() => (_areaLeft == 0));
        yield return new WaitUntil(WaitAllManagers);

        IdentifyUsersForAnalytics();

        TimerHelper.StartTimer("MainScene", "LoadScene");
        // Subscribed before the load starts, so a ready signal raised during activation is not
        // missed.
        _sceneReadySignal.Listen(OnMainSceneReady);
        string sceneToLoad = "MainScene";
        AsyncOperation mainSceneAsync = SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
        while (!mainSceneAsync.isDone)
        {
            // Loading fills at most half of the mainscene stage; a progress of 0.9 gives 0.45.
            // OnMainSceneReady sets the rest.
            _startupProgress["mainscene"][0] = mainSceneAsync.progress * 0.5f;
            yield return null;
        }
        TimerHelper.EndTimer("MainScene", "LoadScene");

        TimerHelper.StartTimer("MainScene", "ActivateScene");
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneToLoad));
        // Hides MainScene's camera while the preloader is shown. First throws if no root object is
        // named "Main Camera".
        SceneManager.GetActiveScene().GetRootGameObjects().First(go => go.name == "Main Camera").SetActive(false);

        TimerHelper.EndTimer("MainScene", "ActivateScene");

        TimerHelper.StartTimer("MainScene", "WaitReady");
        // OnDestroy removes the OnMainSceneReady listener only after this flag is set.
        isListeningSceneReadySignal = true;
    }

    private void OnFluxManagerReady()
    {
        TimerHelper.EndTimer("FluxInit");
        // Snapshot of the request count when flux is ready, reported as FluxInitCoreRequestCount.
        _fluxInitRequestCount = _fluxManager.client.requestCount(FluxCoreClients.FluxUserClient);

        fluxId.text = _fluxManager.GetFluxAppUID();

        _startupProgress["flux"][0] = 1f;
    }

	private void OnDataManagerReady()
	{
		TimerHelper.EndTimer("DataInit");
		// The same counter taken when data is ready, reported as DataInitCoreRequestCount.
		_dataInitRequestCount = _fluxManager.client.requestCount(FluxCoreClients.FluxUserClient);

		_startupProgress["data"][0] = 1f;

        // Push setup and message sync start only once data is available.
        PreparePushNotification();
        _messageManager.StartMessageSync();
	}

    private void OnSocialInteractionManagerReady() {
        _startupProgress["friend"][0] = 1f;
    }

    private bool WaitAllManagers()
    {
        // All four managers must report ready together.
        return (_questManager.IsReady() && _timeManager.IsReady() && _socialInteractionManager.IsReady() && _specialOfferManager.IsReady());
    }

    private void OnConnectionLoss()
    {
        // The popup is shown only while flux is not ready; later connection losses are ignored
        // here.
        if (!_fluxManager.IsReady())
        {
            _popupManager.Show<NoConnectionPopup>();
        }
    }

    private void OnDataError(DataErrorType errorType)
    {
        // Any other error type is ignored.
        if (errorType == DataErrorType.ShowConnectionPopup)
        {
            _popupManager.Show<NoConnectionPopup>();
        }
    }

    private void OnDataLocalReady()
    {
        // Reported as IsReadyFromLocalData.
        _isDataLocalReady = true;
    }

    private void OnMainSceneReady()
    {
        TimerHelper.EndTimer("MainScene", "WaitReady");
        _startupProgress["mainscene"][0] = 1f;
        TimerHelper.EndTimer("TotalDuration");

        List<string> timerIds = new List<string>()
        {
            "AssetBundleInit",
            "AreaLoad",
            "MainScene",
        };

        // Reads the listed timers as extras and then adds the counters collected during startup.
        Dictionary<string, object> durations = TimerHelper.GetTimesAsExtra(timerIds);

        durations.Add("InstallMode", Application.installMode.ToString());
        durations.Add("RealtimeSinceStartup", Time.realtimeSinceStartup);
        durations.Add("PauseCount", _pauseCount);
        durations.Add("Bundle_DownloadedFileSizeByte", _downloadedFileSize);
        durations.Add("IsNewUser", _fluxManager.BrandNewUser);
        durations.Add("IsReadyFromLocalData", _isDataLocalReady);
        durations.Add("FluxCoreRequestAvgTimeMs", (float)_fluxManager.client.averageResponseTime(FluxCoreClients.FluxUserClient));
        durations.Add("FluxCoreRequestCount", _fluxManager.client.requestCount(FluxCoreClients.FluxUserClient));
        durations.Add("FluxInitCoreRequestCount", _fluxInitRequestCount);
        durations.Add("DataInitCoreRequestCount", _dataInitRequestCount);

        // Clears every timer after it has been read, so nothing carries into the next scene.
        TimerHelper.Clear();

        // All stats are sent as one log action, nested under "loadingStats".
        _logManager.logAction(10300, 0, new Dictionary<string, object>
        {
            { "loadingStats", durations }
        });

        // The play and connect buttons appear only once MainScene is ready.
        playButton.gameObject.SetActive(true);
        facebookButton.gameObject.SetActive(true);
        CanShowConflictPopup = true;

        CanvasAnimator.SetTrigger("LoadingFinish");
        BackgroundAnimator.SetTrigger("LoadingFinish");
    }

    private IEnumerator ProgressUpdate()
    {
        // One WaitForSeconds is reused for every tick.
        var period = new WaitForSeconds(0.1f);

        while (true)
        {
            // Killing the previous tween keeps tweens from stacking, and each tween lasts as long
            // as the tick.
            loadingSlider.DOKill();
            loadingSlider.DOValue(GetProgress(), 0.1f);
            yield return period;
        }
    }

    /// <summary>
    /// Weighted mean of the stages, scaled into 0.15 to 1. With bundles (60) and flux (2) done,
    /// 62/75 = 0.827, and 0.15 + 0.827 * 0.85 gives about 0.853.
    /// </summary>
    private float GetProgress()
    {
        float completeWeight = 0;
        float totalWeight = 0;

        foreach (var infoArray in _startupProgress.Values)
        {
            completeWeight += infoArray[0] * infoArray[1];
            totalWeight += infoArray[1];
        }

        return 0.15f + (completeWeight / totalWeight) * 0.85f;
    }

    private void OnPlayButtonClicked()
    {
        // Disabling the button stops further clicks from starting a second fade.
        playButton.enabled = false;
        Fade.DOColor(new Color(0, 0, 0, 1), 0.75f).OnComplete(() =>
        {
            // Runs once the screen is black. It turns MainScene's camera back on before the
            // preloader's canvas is hidden.
            SceneManager.GetActiveScene().GetRootGameObjects().First(go => go.name == "Main Camera").SetActive(true);
            var canvas = SceneManager.GetActiveScene().GetRootGameObjects().First(go => go.name == "MainCanvas");
            // Moves Fade under MainCanvas so it survives the unload of the preloader scene and can
            // fade back in.
            Fade.rectTransform.SetParent(canvas.transform);
            Canvas.gameObject.SetActive(false);
            // The fade back to clear waits until the preloader scene has finished unloading.
            SceneManager.UnloadSceneAsync("PreLoader").completed += (async) =>
            {
                Fade.DOColor(new Color(0, 0, 0, 0), 0.75f);
            };
        });
    }

    private void AssetStatusUpdated(AssetBundleManager.StatusInfo status)
    {
        // Error shows the connection popup and Done sets plain text. Otherwise a download line
        // appears when a size is expected, and progress is updated in every case.
        if (status.State == AssetBundleManagerState.Error)
        {
            Debug.LogError("Cannot initialize AssetBundleManager");
            _popupManager.Show<NoConnectionPopup>();
        }
        else if (status.State == AssetBundleManagerState.Done)
        {
            loading.text = "Loading";
        }
        else if (status.ExpectedDownloadSize > 0)
        {
            loading.text = "Downloading " + PrettyBytes(status.RealDownloadedFileSize) + "/" +
                           PrettyBytes(status.ExpectedDownloadSize) + " MB";
        }

        _downloadedFileSize = status.RealDownloadedFileSize;
        _startupProgress["bundles"][0] = status.GetTotalProgress();
    }

    private string PrettyBytes(int bytes)
    {
        // Rounds up to whole megabytes: 1,500,000 bytes is 1.43 MB, shown as "2", and 0 bytes
        // gives "0".
        return Mathf.CeilToInt(bytes / 1024f / 1024f).ToString();
    }

    private void PreparePushNotification()
    {
        // The setting is compared as a string, and an absent setting defaults to "true".
        bool isPostAvailable = _fluxManager.getSettings("playerPushEnabled", "true") == "true";

        // Translations are loaded before the localization lookup is handed to the push helper.
        _localizationManager.LoadAllPartialTranslations();
        PushNotificationHelper.Initialize("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", _localizationManager.GetLocalizedStrings, null);
        PushNotificationHelper.Instance.SetPostAvailable(isPostAvailable);
        PushNotificationHelper.Instance.notification_android_small_icon = "notification_icon_small";
        PushNotificationHelper.Instance.notification_android_large_icon = "notification_icon_big";
    }

    private void IdentifyUsersForAnalytics()
    {
        string id = _fluxManager.GetFluxAppUID();
        // The same flux UID goes to Crashlytics and, when Firebase is initialized, to Firebase
        // Analytics.
        Crashlytics.SetUserIdentifier(id);

        if (FirebaseInit.IsReady)
        {
            Firebase.Analytics.FirebaseAnalytics.SetUserId(id);
        }
    }

    /// <summary>
    /// Pre-warms Zenject's TypeAnalyzer for the listed types and for every type assignable to
    /// BasePopup or BaseTab, including those base types themselves.
    /// </summary>
    private void PreAnalyzeInjections()
    {
        TimerHelper.StartTimer("PrepareInjection");

        var predicates = new List<Predicate<Type>>();

        var basicTypes = new List<Type> {
            typeof(UiParticles.UiParticles),
            typeof(TaskItem),
            typeof(BankPackage),
            typeof(VendorConnectionButton),
            typeof(ScrollRectEnsureVisible),
            typeof(CookbookTip),
            typeof(ContactBio),
            typeof(TaskItemSlider),
            typeof(LevelDifficultyTextColorChanger),
            typeof(LevelEnterBoosterItem),
            typeof(Match3BoosterItem),
            typeof(Match3.Match3SoundComponent),
            typeof(Match3.TutorialBubbleController)
        };

        predicates.Add(t => basicTypes.Contains(t));

        var basePopup = typeof(BasePopup);

        predicates.Add(t => basePopup.IsAssignableFrom(t));

        var baseTab = typeof(BaseTab);

        predicates.Add(t => baseTab.IsAssignableFrom(t));

        // Scans every type of each loaded assembly and keeps any type that matches at least one
        // predicate.
        AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(s => s.GetTypes())
            .Where(t => predicates.Any(p => { return p(t); }))
            .ForEach(t => { TypeAnalyzer.GetInfo(t); });

        _startupProgress["injection"][0] = 1f;

        TimerHelper.EndTimer("PrepareInjection");
    }

    protected void OnDestroy()
    {
        // Unsubscribes only if Start got far enough to subscribe.
        if (_isListeningBundles)
        {
            _bundleSignal -= AssetStatusUpdated;
        }

        if (isListeningSceneReadySignal)
        {
            _sceneReadySignal.Unlisten(OnMainSceneReady);
            isListeningSceneReadySignal = false;
        }

        // These events are static, so their handlers must be removed or they would keep pointing
        // at this destroyed component.
        ServerStatusHandler.onConnectionLoss -= OnConnectionLoss;
        DataManager.OnDataError -= OnDataError;
        DataManager.OnLocalReady -= OnDataLocalReady;
    }

    private void OnApplicationPause(bool isPause)
    {
        // Each pause gets its own timer keyed by its count. The second pause starts
        // "PauseDuration"/"2", and the resume ends that same key.
        if (isPause)
        {
            _pauseCount++;
            TimerHelper.StartTimer("PauseDuration", _pauseCount.ToString());
        }
        else
        {
            TimerHelper.EndTimer("PauseDuration", _pauseCount.ToString());
        }
    }
}
