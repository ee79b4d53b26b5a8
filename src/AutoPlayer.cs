/*
 * Plays the game automatically when cheats are allowed. After the main scene is ready and
 * RunAfterMainSceneLoader is set, Run sets the level and processes a premium exchange, then starts
 * a coroutine. That coroutine repeatedly closes popups, opens the tasks popup, starts a random
 * task and sits through the cutscenes that follow. Signal and dialog callbacks set the
 * _skinSelection and _dialog flags, and CutsceneCheck reads them to pick a random skin or advance
 * dialog lines while a cutscene runs. The loop ends when no task can be started or when the Stop
 * button halts the coroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AutoPlayer : MonoBehaviour, IDialogSubscriber
{

    /// <summary>
    /// Read by OnSceneReady; cleared by OnStop and when the loop ends.
    /// </summary>
    public static bool RunAfterMainSceneLoader;

    [Inject]
    private PopupManager _popupManager;
    [Inject]
    private MainSceneLoaderCompleteSignal _readySignal;
    [Inject]
    private CutsceneManager _cutsceneManager;
    [Inject]
    private SkinSelectionSignal _skinSelectionSignal;
    [Inject]
    private DialogManager _dialogManager;
    [Inject]
    private com.calnero.managers.inventoryManager.InventoryManager _inventoryManager;
    [Inject]
    private MockScoreManager _mockScoreManager;
    [Inject]
    private com.calnero.managers.cheatManager.CheatManager _cheatManager;
    [Inject]
    private GameConfigurationManager _gameConfigurationManager;

    [SerializeField]
    private Button TaskButton;
    [SerializeField]
    private Button StopButton;

    /// <summary>
    /// Seconds a finished dialog line stays on screen before Next is pressed.
    /// </summary>
    const float DialogTextWait = 2f;

    bool _skinSelection;

    bool _dialog;

    bool _speech;

    Coroutine _routine;

    private void OnValidate()
    {
        StopButton.gameObject.SetActive(false);
    }

    private void Start()
    {
        StopButton.onClick.AddListener(OnStop);
        _readySignal.Listen(OnSceneReady);
        _skinSelectionSignal.Listen(OnSkinSelection);
        _dialogManager.AddDelegate(this);
    }

    private void OnStop()
    {
        StopCoroutine(_routine);
        StopButton.gameObject.SetActive(false);
        AutoPlayer.RunAfterMainSceneLoader = false;
        Debug.Log("AutoPlayer durduruldu.");
    }

    private void OnDestroy()
    {
        _readySignal.Unlisten(OnSceneReady);
        _skinSelectionSignal.Unlisten(OnSkinSelection);
        _dialogManager.RemoveDelegate(this);
    }

    private void OnSceneReady()
    {
        if (_cheatManager.CanCheat() && RunAfterMainSceneLoader)
        {
            Run();
        }
    }

    public void Run()
    {
        // Uses the "MaxLevel" configuration value, or 100 when it is absent.
        _mockScoreManager.SetLevelCheat(_gameConfigurationManager.GetIntConfiguration("MaxLevel", 100));
        _inventoryManager.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Premium, 2, 10000), 0, 0, null);
        _routine = StartCoroutine(Work());
    }

    private System.Collections.IEnumerator Work()
    {
        StopButton.gameObject.SetActive(true);
        Debug.Log("AutoPlayer 2 saniye sonra başlayacak.");
        yield return new WaitForSeconds(2f);

        while(true)
        {
            yield return CutsceneCheck("Pre");

            // Any open popup is escaped every 0.75 seconds until none remain, so the task button
            // can open the tasks popup.
            while (_popupManager.IsAnyPopupOpen())
            {
                Debug.Log("AutoPlayer Popupin kapanmasini bekliyor.");
                _popupManager.CurrentPopup.OnEscapePressed();
                yield return new WaitForSeconds(0.75f);
            }

            Debug.Log("AutoPlayer Task popup açılıyor.");
            TaskButton.onClick.Invoke();
            yield return new WaitUntil(() => _popupManager.CurrentPopup is TasksPopup);
            Debug.Log("AutoPlayer Task popup açıldı.");
            TasksPopup tasksPopup = _popupManager.CurrentPopup as TasksPopup;


            Debug.Log("AutoPlayer Task popup animasyonları bekleniyor.");
            yield return new WaitUntil(() => tasksPopup.IsReady());
            // A new quest that the popup made active starts its first cutscene; it plays out before
            // a task is paid.
            yield return CutsceneCheck("Pre");
            Debug.Log("AutoPlayer Rastgele bir task oynatılacak.");
            // When no task can be started, the loop exits; the run flag is cleared and the Stop
            // button hidden.
            if (!tasksPopup.DoRandomTask())
            {
                Debug.Log("AutoPlayer Task bulunamadi.");
                break;
            }
            Debug.Log("AutoPlayer Task başlatıldı.");

            Debug.Log("AutoPlayer TaskPopupin kapanması bekleniyor.");
            yield return new WaitWhile(() => _popupManager.IsOpen<TasksPopup>());

            Debug.Log("AutoPlayer Cutscene Öncesi EpisodeCompletePopup cikacak mi bekleniyor.");
            // This fixed 2-second pause gives an EpisodeCompletePopup time to appear before it is
            // checked for.
            yield return new WaitForSeconds(2f);

            while (_popupManager.IsOpen<EpisodeCompletePopup>())
            {
                Debug.Log("AutoPlayer EpisodeCompletePopup kapanmasini bekliyor.");
                _popupManager.CurrentPopup.OnEscapePressed();
                yield return new WaitForSeconds(0.75f);
            }

            Debug.Log("AutoPlayer Cutscene başlaması bekleniyor.");
            // Waits for the task's cutscene to begin, and then for it to end through
            // CutsceneCheck.
            yield return new WaitUntil(() => _cutsceneManager.IsAnyCutsceneRunning());
            yield return CutsceneCheck("Post");


            Debug.Log("AutoPlayer Cutscene Sonrası EpisodeCompletePopup cikacak mi bekleniyor.");
            yield return new WaitForSeconds(2f);

            while (_popupManager.IsOpen<EpisodeCompletePopup>())
            {
                Debug.Log("AutoPlayer EpisodeCompletePopup kapanmasini bekliyor.");
                _popupManager.CurrentPopup.OnEscapePressed();
                yield return new WaitForSeconds(0.75f);
            }

            Debug.Log("AutoPlayer Cutscene bitti.");
        }

        AutoPlayer.RunAfterMainSceneLoader = false;
        StopButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Polls once per frame while any cutscene runs, so it returns at once when none is running.
    /// </summary>
    private System.Collections.IEnumerator CutsceneCheck(string prefix)
    {
        Debug.Log("AutoPlayer {0}Cutscene başladı.".Replace("{0}", prefix));
        while (_cutsceneManager.IsAnyCutsceneRunning())
        {
            if (_skinSelection)
            {
                Debug.Log("AutoPlayer Skin selection tarafından durduruldu.");
                yield return new WaitForSeconds(0.2f);
                

                // A random skin is clicked and confirmed, then the wait lasts until the skin
                // selection signal clears the flag.
                var skinSelectionController = FindObjectOfType<SkinSelectionUIController>();

                skinSelectionController.skinItemControllerList.GetRandomElement().baseButton.onClick.Invoke();
                skinSelectionController.confirmButton.onClick.Invoke();
                yield return new WaitWhile(() => _skinSelection);

                Debug.Log("AutoPlayer Skin selection tamamlandı.");
            }

            if (_dialog)
            {
                Debug.Log("AutoPlayer Dialog tarafından durduruldu.");

                while (_dialog)
                {
                    Debug.Log("AutoPlayer Dialog text'in başlaması bekleniyor.");
                    // Each line is awaited until its speech starts loading or the dialog ends.
                    // Next is pressed only after loading stops and DialogTextWait has passed.
                    yield return new WaitUntil(() => DialogWindow.instance.Speech.isLoading || !_dialog);

                    if (_dialog)
                    {
                        Debug.Log("AutoPlayer Dialog text'in bitmesi bekleniyor.");
                        yield return new WaitWhile(() => DialogWindow.instance.Speech.isLoading);
                        Debug.Log("AutoPlayer Dialog ek süre bekleniyor.");
                        yield return new WaitForSeconds(DialogTextWait);
                        Debug.Log("AutoPlayer Dialog geçildi.");
                        DialogWindow.instance.NextButton.OnPointerDown(null);
                    }
                }

                Debug.Log("AutoPlayer Dialog tamamlandı.");
            }


            yield return null;
        }
    }

    private void OnSkinSelection(bool arg1, bool arg2)
    {
        // Only the first signal argument is used.
        _skinSelection = arg1;
    }

    public void DialogStarted(Dialog dialog)
    {
        _dialog = true;
    }

    public void DialogEnded(Dialog dialog)
    {
        _dialog = false;
    }

    public void SpeechStarted(Speech speech)
    {
        _speech = true;
    }

    public void SpeechPassed(Speech passedSpeech)
    {
        _speech = false;
    }
}
