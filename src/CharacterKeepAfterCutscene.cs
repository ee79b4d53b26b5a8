/*
 * Cutscene command that reads a character "keep" setup from its command data but finishes as soon
 * as it starts. ProcessCommandData parses the character name, an optional cutscene name, the keep
 * flag and a keep type. When keep is true, it resolves a target locator and a Y rotation: a sit
 * keep takes the first active locator group's sit locator on the item, and a stand keep looks the
 * locator up by area id and name. Execute resolves immediately.
 */
using com.calnero.puzzlecafe;
using RSG;
using UnityEngine;
using Zenject;

[System.Obsolete("Artık keep yok IdleManager var. Data'dan silindiğinde class da silinebilir.")]
public class CharacterKeepAfterCutscene : CutsceneCommand, IExecuteOnStartup
{
    public enum KeepType
    {
        Sit,
        Stand
    }

    public enum Params
    {
        CharacterName,
        CutsceneName,
        Keep,
        KeepType,
        ItemId,
        TargetLocator,
        RotationY
    }

    [Inject] private AreaLoader areaLoader;

    [Inject] private ItemDataManager itemDataManager;

    [Inject] private LocatorLoader locatorLoader;

    [Inject] private CharacterManager characterManager;

    private string characterName;
    private bool keep;
    private KeepType keepType;
    private int itemId;
    private MapLocator targetLocator;
    public float rotation;    

    /// <summary>
    /// Completes right after base.Start, so the cutscene never waits on this command.
    /// </summary>
    public override void Start()
    {
        base.Start();
        Complete();
    }

    public override void ProcessCommandData()
    {
        // A missing commandData leaves every field at its default.
        if (commandData == null)
            return;
        
        characterName = commandData.GetParam(Params.CharacterName.ToString());
        if(commandData.HasParam(Params.CutsceneName.ToString()))
            cutsceneName = commandData.GetParam(Params.CutsceneName.ToString());
        // bool.Parse and Enum.Parse throw when their parameter is absent or malformed, so Keep and
        // KeepType are required even when keep turns out to be false.
        keep = bool.Parse(commandData.GetParam(Params.Keep.ToString()));
        keepType = (KeepType) System.Enum.Parse(typeof(KeepType), (commandData.GetParam(Params.KeepType.ToString())));
        if (keep)
        {
            if (keepType == KeepType.Sit)
            {
                itemId = int.Parse(commandData.GetParam(Params.ItemId.ToString()));
                var locators = areaLoader.GetItem(itemDataManager.GetItemById(itemId)).VisualController.GetActiveLocatorGroups();
                // With no active locator group, targetLocator stays unset and only an error is
                // logged.
                if (locators.Count > 0)
                    targetLocator = locators[0].GetSitLocator();
                else
                    Debug.LogError(characterName + " has sit keep on itemId:"+itemId+". But item is unavailable.");
            }
            else
            {
                // The stand branch reads the literal keys "LocatorAreaId" and "LocatorName", which
                // are not members of Params.
                var areaId = int.Parse(commandData.GetParam("LocatorAreaId"));
                var locatorName = commandData.GetParam("LocatorName");
                var locatorGO = locatorLoader.GetLocator(areaId, locatorName).gameObject;
                targetLocator = locatorGO.GetComponent<MapLocator>();
            }
            
            // Parsed with the invariant culture, so "12.5" reads as 12.5 on any device locale.
            rotation = float.Parse(commandData.GetParam(Params.RotationY.ToString()), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Returns an already resolved promise, so a caller chaining on it continues at once.
    /// </summary>
    public IPromise Execute()
    {
        ExecuteInstant();
        return Promise.Resolved();
    }

    public void ExecuteInstant()
    {
        
    }
}
