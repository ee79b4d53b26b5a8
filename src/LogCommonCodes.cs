/*
 * Two name-to-id tables in the form LogManager.AddReasonCodes takes; it reverses each pair into id
 * to name, so GetReasonName can show a name instead of the number in logged entries.
 */
using System.Collections.Generic;
using FluxCore;

/// <summary>
/// Names of the log action and reason ids, for readable logs: the framework's and the game's.
/// </summary>
public static class LogCommonCodes
{
    /// <summary>
    /// Framework ids, some given as numbers and some taken from LogDataInstance constants. Keys
    /// must be unique or the initializer throws; if two names share an id, the one registered last
    /// wins.
    /// </summary>
    public static Dictionary<string, int> FluxReasonCodes = new Dictionary<string, int>
    {
        { "FORCE_UPDATE", 10150 },
        { "LOADING_STATS", 10300 },
        { "MATCH3_START", LogDataInstance.LogAction.MATCH3_START },
        { "GAIN_LIFE", LogDataInstance.LogAction.GAIN_LIFE },
        { "UNLOCK_BOOSTER", LogDataInstance.LogAction.UNLOCK_BOOSTER },
        { "IN_GAME", LogDataInstance.LogState.IN_GAME },
    };

    /// <summary>
    /// The game's own ids; once registered, logAction(100001) logs the name "LEVEL_COMPLETE" rather
    /// than "100001".
    /// </summary>
    public static Dictionary<string, int> TorrerenReasonCodes = new Dictionary<string, int>
    {
        { "LEVEL_COMPLETE", 100001 },
        { "LEVEL_FAIL", 100002 },
        { "LEVEL_QUIT", 100003 },
        { "EXTRA_MOVES_BOUGHT", 100009 },
        { "BOOSTER_BOUGHT", 100011 },
        { "HAMMER_BOOSTER_BOUGHT", 100012 },
        { "FINAL_MOVE_BOOSTER_USED", 100013 },
        { "HAMMER_BOOSTER_USED", 100014 },
        { "BOOSTER_CLAIMED", 100017 },
        { "HAMMER_TUTORIAL_DONE", 100018 },
        { "LIFE_SPENT", 100020 },
        { "LEVEL_COMPLETE_STATE", 100021 },
        { "LIVES_REFILLED", 200001 },
        { "SPIN_READY", 200002 },
        { "SPIN_REWARD", 200003 },
        { "NAME_ENTER_SHOWN", 200010 },
        { "NAME_ENTER_SKIPPED", 200011 },
        { "NAME_ENTERED", 200012 },
        { "DIALOG_SKIPPED", 200102 },
        { "TASK_STARTED", 200200 },
        { "TASK_PAID", 200201 },
        { "TASK_FINISHED", 200202 },
        { "TASKS_OPENED", 200210 },
        { "TASK_RANDOM", 200214 },
        { "TASKS_CLOSED", 200220 },
        { "SKIN_SELECTED", 200300 },
        { "SKIN_SET_SELECTED", 200301 },
        { "SKIN_TAPPED", 200302 },
        { "SKIN_CHANGED", 200303 },
        { "SKIN_SELECTION_CLOSED", 200304 },
        { "SETTINGS_OPENED", 200400 },
        { "SOUND_ON", 200401 },
        { "SOUND_OFF", 200402 },
        { "MUSIC_ON", 200403 },
        { "MUSIC_OFF", 200404 },
        { "NAME_CHANGED", 200405 },
        { "PET_NAME_CHANGED", 200406 },
        { "COMEBACK_REWARD", 400000 },
    };
}
