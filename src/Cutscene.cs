/*
 * Runs a list of cutscene commands and resolves a promise when every command has completed. If no
 * command lists requirements, the commands run one at a time in list order. If any command lists
 * requirements, every idle command whose required commands have all completed starts together.
 * When a command completes, CheckForCommandTrigger runs again and either starts the commands that
 * are now ready or completes the cutscene. Pause stops new commands from starting, and Resume runs
 * the check again.
 */
using System.Collections.Generic;
using UnityEngine;
using RSG;
using Zenject;

public class Cutscene
{
    public enum State
    {
        Idle,
        Started,
        Paused,
        Completed
    }

    public State CurrentState;
    public List<CutsceneCommand> commandList = new List<CutsceneCommand>();
    public string CutsceneName;
    public Promise OnComplete;

    public IPromise Start()
    {
        // Each call to Start creates a new promise, so a restart returns a fresh one.
        OnComplete = new Promise();
        CurrentState = State.Started;
        CheckForCommandTrigger();
        return OnComplete;
    }

    void CheckForCommandTrigger()
    {
        // While the cutscene is paused, a command that completes still triggers this check, but
        // nothing new starts; Resume repeats the check.
        if (CurrentState == State.Paused)
        {
            return;
        }

        var commands = GetNextCommands();

        if (commands != null && commands.Count > 0)
        {
            foreach (CutsceneCommand command in commands)
            {
                command.Start();
                // A failure in a command's promise is logged and rejects the cutscene promise.
                // This happens only while that promise is still pending, so it is rejected at most
                // once.
                command.OnCompleted.Then(() => { CheckForCommandTrigger(); }).Catch (error =>
                {
                    LogManager.sendLogErrorEvent("Cutscene Promise Catch. error.Message : " + error.Message + " stack : " + error.StackTrace, FluxCore.LogPriority.CRIT);
                    UnityEngine.Debug.LogError(error.Message+" stack : "+error.StackTrace);
                    if (OnComplete != null && OnComplete.CurState == PromiseState.Pending)
                    {
                        OnComplete.Reject(error);
                    }
                });
            }
        }
        else
        {
            // Having nothing ready can also mean some commands are still running, so the cutscene
            // completes only when every command has completed.
            if (CheckIfAllCommandsCompleted())
            {
                Complete();
            }
        }
    }

    private List<CutsceneCommand> GetNextCommands()
    {
        List<CutsceneCommand> commandsToStart = new List<CutsceneCommand>();
        if ( commandList != null && commandList.Count>0 )
        {
            bool cutsceneUsesRequirements = CheckIfCutsceneUsesRequirements();
            for (int i = 0; i < commandList.Count; i++)
            {
                if (commandList[i].CurrentState != CutsceneCommand.State.Idle || commandList[i].CurrentState == CutsceneCommand.State.Inited )
                    continue;

                if (!cutsceneUsesRequirements)
                {
                    commandList[i].CurrentState = CutsceneCommand.State.Inited;
                    commandsToStart.Add(commandList[i]);

                    // Without requirements, only the first idle command starts, which gives a
                    // strict sequence.
                    break;
                }

                // Example: command 3 requires commands 1 and 2, which have no requirements. The
                // first check starts 1 and 2, because an empty requirement list passes. When 1
                // completes, 3 still waits on 2, and it starts once 2 completes.
                if (CheckIfRequirementsComplete(commandList[i]))
                {
                    commandList[i].CurrentState = CutsceneCommand.State.Inited;
                    commandsToStart.Add(commandList[i]);
                }
            }
        }
        
        return commandsToStart;
    }

    CutsceneCommand GetCommandWithId(int id)
    {
        CutsceneCommand foundCommand = commandList.Find(command => command.commandData.id == id);
        if (foundCommand == null)
        {
            Debug.LogError("Couldnt find cutscene command:"+ id);
        }
        
        return foundCommand;
    }
    
    bool CheckIfRequirementsComplete(CutsceneCommand cutsceneCommand)
    {
        List<int> requirements = cutsceneCommand.commandData.GetRequirementList();

        foreach (int i in requirements)
        {
            CutsceneCommand requiredCommand = GetCommandWithId(i);

            // If a requirement id has no matching command, GetCommandWithId logs an error and
            // returns null, and this line then throws.
            if (requiredCommand.CurrentState == CutsceneCommand.State.Completed)
            {
                continue;
            }
            
            return false;
        }
        
        return true;
    }

    bool CheckIfCutsceneUsesRequirements()
    {
        foreach (CutsceneCommand cutsceneCommand in commandList)
        {
            if (cutsceneCommand.commandData.GetRequirementList().Count > 0)
            {
                return true;
            }
        }
        
        return false;
    }

    bool CheckIfAllCommandsCompleted()
    {
        foreach (CutsceneCommand command in commandList)
        {
            if (command.CurrentState != CutsceneCommand.State.Completed)
            {
                Debug.LogWarning("Command waiting to complete : "+command.commandData.id+" command type : "+command.GetType());
                return false;
            }
        }
        
        return true;
    }

    public void Pause()
    {
        // Pausing only blocks new commands; commands already running carry on.
        CurrentState = State.Paused;
    }

    public void Resume()
    {
        CurrentState = State.Started;
        CheckForCommandTrigger();
    }

    public void Complete()
    {
        CurrentState = State.Completed;
        if (OnComplete != null)
        {
            OnComplete.Resolve();
        }
    }
}
