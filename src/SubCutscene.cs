/*
 * Runs another cutscene, named by the TaskGroupId parameter, as one step of the current one. The
 * nested scene is built through CutsceneManager but started directly, not set as the current
 * cutscene.
 */
using UnityEngine;
using Zenject;

public class SubCutscene : CutsceneCommand, IExecuteOnStartup
{
    [Inject]
    private CutsceneManager _cutsceneManager;

    public string SubCutsceneName;

    public override void Start()
    {
        base.Start();
        Execute();
    }

    public override void ProcessCommandData()
    {
        SubCutsceneName = commandData.GetParam("TaskGroupId");
    }

    public void Execute()
    {
        var subCutscene = _cutsceneManager.GetCutscene(SubCutsceneName);

        if (subCutscene == null || subCutscene.commandList == null)
        {
            Debug.LogWarning("Could not find subcutscene named " + SubCutsceneName);
            return;
        }

        // Resolution completes this step. A rejection is passed on to OnCompleted only while it is
        // still pending, so a promise that has already settled is not settled again.
        subCutscene.Start().Then(() =>
        {
            Complete();
        }).Catch(error =>
        {
            if (OnCompleted.CurState == RSG.PromiseState.Pending)
            {
                OnCompleted.Reject(error);
            }
        });
    }

    public void ExecuteInstant()
    {
        var subCutscene = _cutsceneManager.GetCutscene(SubCutsceneName);

        if (subCutscene == null || subCutscene.commandList == null)
        {
            Debug.LogWarning("Could not find subcutscene named " + SubCutsceneName);
            return;
        }
        // Only commands marked IExecuteOnStartup run, and a nested SubCutscene repeats this for
        // its own commands, so the whole tree is replayed.
        foreach (var cutsceneCommand in subCutscene.commandList)
        {
            if (cutsceneCommand is IExecuteOnStartup)
            {
                (cutsceneCommand as IExecuteOnStartup).ExecuteInstant();
            }
        }

    }
}
