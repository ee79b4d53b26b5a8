/*
 * Base class for cutscene steps. The factory creates a subclass from the type name in the command
 * data and lets it parse its parameters in ProcessCommandData. Cutscene later calls Start and
 * waits on OnCompleted. Subclasses call base.Start before anything else and call Complete when
 * their work ends.
 */
using System.Diagnostics;
using UnityEngine;
using RSG;
using Zenject;
using Debug = UnityEngine.Debug;

public class CutsceneCommand
{
    public enum State
    {
        Idle,
        Started,
        Completed,
        Inited
    }
    
    public string cutsceneName;
    public CutsceneCommandData commandData;

    public State CurrentState;
    public Promise OnCompleted;
    
    public CutsceneCommand(CutsceneCommandData commandData)
    {
        this.commandData = commandData;
    }

    public CutsceneCommand(){}
    
    
    public virtual void Start()
    {
        CurrentState = State.Started;
        // Complete resolves this promise, so Complete only works after Start has created it.
        OnCompleted = new Promise();
    }

    public virtual void Complete()
    {
        CurrentState = State.Completed;
        OnCompleted.Resolve();
    }

    public virtual void ProcessCommandData()
    {
        
    }
    
    /// <summary>
    /// Calls to this method are removed unless UNITY_EDITOR or DEVELOPMENT_BUILD is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    void LogState(string mode)
    {
        Debug.LogFormat("Command {0} {1} for cutscene {2}. Id:{3}",mode,GetType(),cutsceneName,commandData.id);
    }

    public class Factory : Factory<CutsceneCommandData, string, CutsceneCommand>
    {
        /// <summary>
        /// Because this flag is static, it turns parameter parsing on or off for every command this
        /// factory creates.
        /// </summary>
        public static bool ProcessCommandData = true;
        
        [Inject]
        private DiContainer _container;

        public CutsceneCommand Create(CutsceneCommandData commandData, string cutsceneName)
        {
            CutsceneCommand command = _container.Resolve(System.Type.GetType(commandData.commandName)) as CutsceneCommand;
            command.commandData = commandData;
            command.cutsceneName = cutsceneName;

            if (ProcessCommandData)
            {
                command.ProcessCommandData();
            }

            return command;
        }
    }
}
