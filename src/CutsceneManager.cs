/*
 * Loads the cutscene asset at startup, builds runnable Cutscene objects from its entries on
 * demand, and runs at most one at a time through the currentCutscene slot. Playing fills that
 * slot, fires the cutscene signal with true, disables item interaction and starts the scene. When
 * the scene's promise settles, resolved or rejected, the slot is cleared, the signal fires false
 * and interaction is restored. Two editor buttons rebuild every cutscene to check that command
 * data parses and that requirements can be met.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using FluxCore.Core;
using RSG;
using UnityEngine;
using Zenject;

public class CutsceneManager : BaseManager<CutsceneManager>
{
    [Inject]
    private CutsceneCommand.Factory _cutsceneCommandFactory;
    
    [Inject]
    private CutsceneSignal _cutsceneSignal;

    [Inject]
    private ItemInteractionManager _itemInteractionManager;
    
    /// <summary>
    /// The one scene that owns playback; it stays non-null from SetCutScene until
    /// OnCutsceneComplete, including while paused.
    /// </summary>
    public Cutscene currentCutscene;

    private CutsceneDataCollection cutsceneDataCollection;

    /// <summary>
    /// The collection must be read before SetManagerReady; until then cutsceneDataCollection is
    /// null, so every lookup below throws.
    /// </summary>
    protected override IEnumerator InitializeManager()
    {
        yield return StartCoroutine(ReadCollection<CutsceneDataCollection>("Cutscenes", collection => { cutsceneDataCollection = collection; }));

        yield return new WaitWhile(IsWaitingAnyAsset);
        SetManagerReady();
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    public System.Collections.Generic.List<CutsceneData> GetCutsceneDataList()
    {
        return cutsceneDataCollection.Cutscenes;
    }
    
    /// <summary>
    /// Returns the first entry whose name matches exactly, or null; when names are duplicated, the
    /// earlier entry wins.
    /// </summary>
    public CutsceneData GetCutsceneDataByName(string cutsceneName)
    {
        return cutsceneDataCollection.Cutscenes.Find(cs => cs.name == cutsceneName);
    }

    public Cutscene GetCutscene(string cutsceneName)
    {
        var cutsceneData = GetCutsceneDataByName(cutsceneName);
        if (cutsceneData != null)
        {
            return CreateCutscene(cutsceneData);
        }

        return null;
    }

    /// <summary>
    /// Builds a new Cutscene on each call, asking the factory for one command per entry (given that
    /// entry and the cutscene's name) and adding them in data order.
    /// </summary>
    public Cutscene CreateCutscene(CutsceneData cutsceneData)
    {
        var newCutscene = new Cutscene();
        newCutscene.CutsceneName = cutsceneData.name;

        foreach (var cutsceneCommandData in cutsceneData.data)
        {
            var cutsceneCommand = _cutsceneCommandFactory.Create(cutsceneCommandData, cutsceneData.name);
            newCutscene.commandList.Add(cutsceneCommand);
        }

        return newCutscene;
    }

    /// <summary>
    /// If a scene is already current, SetCutScene keeps it and StartCutscene checks that scene's
    /// state; unless it is still Idle, the call returns a rejected promise and the new scene is
    /// dropped. An unknown name only logs a warning and returns a resolved promise.
    /// </summary>
    public IPromise PlayCutsceneByName(string cutsceneName)
    {
        var cutscene = GetCutscene(cutsceneName);
        if (cutscene != null)
        {
            SetCutScene(cutscene);

            return StartCutscene();
        }
        else
        {
            Debug.LogWarning("Could'nt find cutscene named:" + cutsceneName);
        }

        return Promise.Resolved();
    }

    public IPromise PlayCutSceneByData(CutsceneData cutsceneData)
    {
        var cutScene = CreateCutscene(cutsceneData);
        SetCutScene(cutScene);

        return StartCutscene();
    }

    public bool SetCutScene(Cutscene cutscene)
    {
        if (currentCutscene != null)
        {
            return false;
        }

        currentCutscene = cutscene;
        return true;
    }

    private IPromise StartCutscene()
    {
        if (currentCutscene.CurrentState == Cutscene.State.Idle)
        {
            Debug.Log("CutsceneManager cutscene started : " + currentCutscene.CutsceneName);
            BeforeCutsceneStart();
            IPromise cutscenePromise = currentCutscene.Start();
            // Clearing the current scene is chained on its end, failed or not, so only a scene that
            // never finishes blocks every later one.
            cutscenePromise.Catch(error => { }).Then(OnCutsceneComplete);
            // The caller gets the scene's own promise, so it still sees a rejection even though
            // the cleanup chain swallows it.
            return cutscenePromise;
        }

        //Error, new cutscene cannot be started while a cutscene is currently running
        return Promise.Rejected(new System.Exception() {Source = "CutsceneManager.StartCutscene Current CutsceneState is not Idle"});
    }


    private void OnCutsceneComplete()
    {
        Debug.Log("CutScene Completed");
        currentCutscene = null;
        AfterCutsceneComplete();
    }

    /// <summary>
    /// Only a Started scene can be paused and only a Paused one resumed; every other case,
    /// including no current scene, returns false and changes nothing.
    /// </summary>
    public bool PauseCutscene()
    {
        if (currentCutscene == null)
        {
            return false;
        }
        else if (currentCutscene.CurrentState == Cutscene.State.Started)
        {
            Debug.Log("CutsceneManager cutscene paused : " + currentCutscene.CutsceneName);
            currentCutscene.Pause();
            return true;
        }

        return false;
    }

    
    public bool ResumeCutscene()
    {
        if (currentCutscene == null)
        {
            return false;
        }
        else if (currentCutscene.CurrentState == Cutscene.State.Paused)
        {
            Debug.Log("CutsceneManager cutscene resumed : " + currentCutscene.CutsceneName);
            currentCutscene.Resume();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Interaction is disabled here and re-enabled in AfterCutsceneComplete under the same
    /// "CutScene" key, so the two calls must stay paired.
    /// </summary>
    private void BeforeCutsceneStart()
    {
        _cutsceneSignal.Fire(true);
        _itemInteractionManager.DisableInteraction("CutScene");
    }

    private void AfterCutsceneComplete()
    {
        _cutsceneSignal.Fire(false);
        _itemInteractionManager.EnableInteraction("CutScene");
    }

    public bool IsAnyCutsceneRunning()
    {
        return currentCutscene != null;
    }

    /// <summary>
    /// Editor button: runs ProcessCommandData on every command of every cutscene, each inside its
    /// own try. A failing command logs its cutscene name and id, and the check goes on. The
    /// factory's static flag is cleared while commands are built and set to true at the end.
    /// </summary>
    [NaughtyAttributes.Button]
    private void ParseValidation()
    {
        CutsceneCommand.Factory.ProcessCommandData = false;
        foreach (var cutsceneData in cutsceneDataCollection.Cutscenes)
        {
            var cutscene = CreateCutscene(cutsceneData);
            foreach (var command in cutscene.commandList)
            {
                try
                {
                    command.ProcessCommandData();
                }
                catch
                {
                    Debug.LogError($@"{command.cutsceneName} id:{command.commandData.id} failed to process validation.");
                }
            }
            
        }
        CutsceneCommand.Factory.ProcessCommandData = true;
    }
    
    /// <summary>
    /// Editor button: simulates requirement ordering. Each pass walks the list backwards and
    /// removes every command whose requirements are all processed; a pass that removes nothing logs
    /// an error and stops. Example: id 1, id 2 needing 1, and id 3 needing 2 take three passes,
    /// clearing 1, then 2, then 3.
    /// </summary>
    [NaughtyAttributes.Button]
    private void RequirementValidation()
    {
        CutsceneCommand.Factory.ProcessCommandData = false;
        foreach (var cutsceneData in cutsceneDataCollection.Cutscenes)
        {
            var cutscene = CreateCutscene(cutsceneData);
            
            List<int> processedCommands = new List<int>();
            
            var previousCount = cutscene.commandList.Count;
            while (cutscene.commandList.Count > 0)
            {
                for(var commandIndex = cutscene.commandList.Count - 1; commandIndex >= 0; commandIndex--)
                {
                    var command = cutscene.commandList[commandIndex];
                    // Except leaves the requirements not yet processed, so an empty result, which
                    // includes having no requirements, means the command can go.
                    if (!command.commandData.requirements.Except(processedCommands).Any())
                    {
                        processedCommands.Add(command.commandData.id);
                        cutscene.commandList.RemoveAt(commandIndex);
                    }
                }

                if (previousCount == cutscene.commandList.Count)
                {
                    Debug.LogError($@"{cutscene.CutsceneName} cannot complete their requirements.");
                    break;
                }

                previousCount = cutscene.commandList.Count;
            }
        }
        CutsceneCommand.Factory.ProcessCommandData = true;
    }
}
