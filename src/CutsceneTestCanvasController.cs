/*
 * Drives a test canvas for cutscenes. On start it wires every button and the locator toggle, waits
 * for the area data, then loads each area. Cutscenes can be played by name from local data,
 * fetched from the server by id or name, or parsed from a JSON command list on the clipboard.
 * While one plays, its play buttons are disabled, and they are re-enabled when the playback
 * promise resolves. Other handlers show or hide locators, pass a quest's cutscene chain to the
 * area loader, or switch scenes. The remaining methods create, update, read or delete cutscene
 * data through the API requester and only log the results.
 */
using com.calnero.puzzlecafe;
using com.calnero.puzzlecafe.Installer;
using FluxCore.CommandData;
using Newtonsoft.Json;
using PuzzleCafe;
using PuzzleCafe.Installer;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class CutsceneTestCanvasController : MonoBehaviour
{
    [Inject]
    private com.calnero.puzzlecafe.AreaLoader areaLoader;

    [Inject]
    private AreaDataManager areaDataManager;

    [Inject]
    private LocatorLoader locatorLoader;

    [Inject]
    private CutsceneManager cutsceneManager;

    [Inject]
    private ExtendedQuestManager extendedQuestManager;

    public Text cutsceneId;
    public Button playServerCutsceneButton;
    public Button playLocalCutsceneButton;
    public Button playRawButton;
    public Text questId;
    public Button progressToQuestButton;
    public Button loadCutsceneEditorButton;
    public Button reloadSceneButton;
    public Toggle locatorToggle;

    private CutsceneApiRequester _cutsceneApiRequester;

    IEnumerator Start()
    {
        _cutsceneApiRequester = new CutsceneApiRequester();
        playServerCutsceneButton.onClick.AddListener(OnClickPlayCutscnene);
        playLocalCutsceneButton.onClick.AddListener(OnClickPlayLocalCutscnene);
        loadCutsceneEditorButton.onClick.AddListener(OnClickLoadCutsceneEditor);
        reloadSceneButton.onClick.AddListener(OnClickReloadScene);
        progressToQuestButton.onClick.AddListener(OnProgressToQuest);
        locatorToggle.onValueChanged.AddListener(OnLocatorToggle);
        playRawButton.onClick.AddListener(OnClickPlayRaw);

        // The listeners are live before any area exists; only area loading waits until the area
        // data manager reports ready.
        yield return new WaitUntil(()=>
        {
            return areaDataManager.IsReady();
        });

        PrepareAreas();
    }

    private void OnClickPlayRaw()
    {
        // Invalid clipboard JSON makes DeserializeObject throw before any button is disabled.
        // Valid data is wrapped in a cutscene with id -1 and the name SystemCopyBuffer.
        string dummy = GUIUtility.systemCopyBuffer;
        List<CutsceneCommandData> dataList = JsonConvert.DeserializeObject<List<CutsceneCommandData>>(dummy);
        var dataClone = new CutsceneData(-1, "SystemCopyBuffer");
        dataClone.data = dataList;
        playServerCutsceneButton.interactable = false;
        playLocalCutsceneButton.interactable = false;
        playRawButton.interactable = false;

        cutsceneManager.PlayCutSceneByData(dataClone).Then((()=>
        {
            playServerCutsceneButton.interactable = true;
            playLocalCutsceneButton.interactable = true;
            playRawButton.interactable = true;
        }));
    }

    private void OnLocatorToggle(bool value)
    {
        // The toggle applies to the locators of every area, not just one.
        foreach (var areaData in areaDataManager.GetAreaList())
        {

            if (value)
            {
                locatorLoader.GetLocators(areaData.id).ForEach((MapLocator l) => { l.Show(); });
            }
            else
            {
                locatorLoader.GetLocators(areaData.id).ForEach((MapLocator l) => { l.Hide(); });
            }
        }
    }

    private void OnProgressToQuest()
    {
        // int.Parse throws if the quest text is not an integer.
        var cutsceneChain = extendedQuestManager.GetBackTraceCutScenes(int.Parse(questId.text), true);
        areaLoader.ProcessMap(cutsceneChain);
    }

    private void PrepareAreas()
    {
        foreach (var areaData in areaDataManager.GetAreaList())
        {
            areaLoader.LoadArea(areaData);
        }
    }

    public void OnClickLoadCutsceneEditor()
    {
        SceneManager.LoadScene("CutsceneEditorSceneFixed");
    }

    public void OnClickReloadScene()
    {
        // The cutscene manager's object is removed at once, before the scene reload begins.
        GameObject.DestroyImmediate(cutsceneManager.gameObject);
        SceneManager.LoadScene("CutsceneTestScene");
    }

    private void OnClickPlayLocalCutscnene()
    {
        // An empty id does nothing; otherwise the text is used as a cutscene name for local
        // playback.
        if (string.IsNullOrEmpty(cutsceneId.text)) return;
                
        playServerCutsceneButton.interactable = false;
        playLocalCutsceneButton.interactable = false;
        playRawButton.interactable = false;

        cutsceneManager.PlayCutsceneByName(cutsceneId.text).Then((() =>
        {
            playServerCutsceneButton.interactable = true;
            playLocalCutsceneButton.interactable = true;
            playRawButton.interactable = true;
        }));
    }

    public void OnClickPlayCutscnene()
    {
        if (string.IsNullOrEmpty(cutsceneId.text))
        {
            return;
        }

        int integer = 0;
        string field = "";
        // For example, "42" parses as an integer, so it is looked up by field id; "intro" does
        // not, so it is looked up by field name.
        if (int.TryParse(cutsceneId.text, out integer))
        {
            field = "id";
        }
        else
        {
            field = "name";
        }

        string value = cutsceneId.text;
        // Only these two buttons are disabled here. The error callback re-enables them and logs
        // the message.
        playServerCutsceneButton.interactable = false;
        playLocalCutsceneButton.interactable = false;

        _cutsceneApiRequester.Read(field, value, (CutsceneData cutsceneData) =>
        {
            cutsceneManager.PlayCutSceneByData(cutsceneData).Then((() =>
            {
                playServerCutsceneButton.interactable = true;
                playLocalCutsceneButton.interactable = true;
            }));
        },
        (string errorString) =>
        {
            playServerCutsceneButton.interactable = true;
            playLocalCutsceneButton.interactable = true;
            Debug.LogError(errorString);
        });
    }

    public void ValidateCutscenes()
    {
        // Requests ids 814 down to 797, which is 18 reads, and logs each one as done or with its
        // error. k is declared inside the loop, so each callback logs its own id rather than the
        // shared loop variable.
        for (int i=814; i >= 797; i--)
        {
            var k = i.ToString();
            _cutsceneApiRequester.Read("id",(k), (CutsceneData cutsceneData) =>
            {
                Debug.Log(k + " done");
            },
            (string errorString) =>
            {
                Debug.LogError(k + errorString);
            });
        }
    }

    private void SendAllDataToPanel()
    {
        foreach (CutsceneData i in cutsceneManager.GetCutsceneDataList())
        {
            // One Create request is issued per cutscene in the manager's list; the loop does not
            // wait for earlier requests.
            _cutsceneApiRequester.Create(i, (CutsceneData ii) =>
            {
                Debug.Log(ii);
            },
            (string e) =>
            {
                Debug.LogError(e);
            });
        }
    }

     private void SendAllDataToPanelAsUpdate()
     {
        foreach (CutsceneData i in cutsceneManager.GetCutsceneDataList())
        {
            // Same loop as SendAllDataToPanel, but it sends Update instead of Create.
            _cutsceneApiRequester.Update(i, (CutsceneData ii) =>
            {
                Debug.Log(ii);
            },
            (string e) =>
            {
                Debug.LogError(e);
            });
        }
     }

     private void WipePanel()
     {
        // Reads the full cutscene list, then deletes each entry by id; each delete logs its own
        // result.
        _cutsceneApiRequester.Read((List<CutsceneData> l) =>
        {
            Debug.Log(l);
            l.ForEach(cd =>
            {
                _cutsceneApiRequester.Delete(cd.id, (CutsceneData x)=> { Debug.Log(x); }, (string y) => { Debug.LogError(y); }); 
            });
        },
        (string e) =>
        {
            Debug.LogError(e);
        });
     }
}
