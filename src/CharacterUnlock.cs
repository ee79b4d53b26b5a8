/*
 * Cutscene command that unlocks a character. It reads CharacterId from the command data and
 * reports the unlock to CharacterInfoManager, along with whether any cutscene is currently
 * running. Start runs this instantly and completes without waiting.
 */
using Zenject;

public class CharacterUnlock : CutsceneCommand, IExecuteOnStartup
{
    public enum Params
    {
        CharacterId
    }

    public string characterId;
    
    [Inject] private CharacterInfoManager characterInfoManager;
    [Inject] private CutsceneManager _cutsceneManager;

    public override void ProcessCommandData()
    {
        characterId = commandData.GetParam(Params.CharacterId.ToString());
    }

    public override void Start()
    {
        base.Start();
        ExecuteInstant();
        Complete();
    }

    /// <summary>
    /// Calls ProcessCommandData itself, so characterId is re-read from commandData even when this
    /// is invoked directly instead of through Start.
    /// </summary>
    public void ExecuteInstant()
    {
        ProcessCommandData();
        var isDuringCutscene = _cutsceneManager.IsAnyCutsceneRunning();
        characterInfoManager.AddTaskUnlockedCharacter(characterId, isDuringCutscene);
    }
}
