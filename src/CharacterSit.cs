/*
 * Seats a character at a free seating group of a placed item, either instantly or after walking
 * there, and completes the cutscene command from the sit callback. The item is found by id through
 * the item data manager, and its placed instance through the area loader.
 */
using UnityEngine;
using DG.Tweening;
using com.calnero.puzzlecafe;
using FluxCore;
using Zenject;

public class CharacterSit : CutsceneCommand
{
    /// <summary>
    /// These names match the parameter keys read in ProcessCommandData.
    /// </summary>
    public enum Params
    {
        CharacterName,
        Instant,
        ItemId
    }
    
    [Inject]
    private CharacterManager _characterManager;
    [Inject]
    private AreaLoader _areaLoader;
    [Inject]
    private ItemDataManager _itemDataManager;
    
    
    private string _characterName;
    private int _itemId;
    private bool _instant;

    public override void Start()
    {
        base.Start();

        // Picks the first of the item's active locator groups that is not reserved.
        MapLocatorGroupComponent freeLocatorGroup= _areaLoader.GetItem(_itemDataManager.GetItemById(_itemId)).VisualController.GetActiveLocatorGroups().Find(group => group.IsReserved() == false);

        CharacterControl cc = _characterManager.CreateOrGetCharacter(_characterName);
        if (cc.gameObject.TryGetComponent(out CharacterAI characterAI))
        {
            if (_instant)
                characterAI.InstantSit(freeLocatorGroup, () => { Complete(); });
            else
                characterAI.MoveToLocatorForSit(freeLocatorGroup, () => { Complete(); });
        }
        else
        {
            Debug.LogError(cc + " cant sit.");
        }
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _itemId = commandData.GetIntParam("ItemId");
        // Instant defaults to false when the parameter is missing, so the character walks unless
        // the data says otherwise.
        _instant = commandData.GetOptionalBoolParam("Instant", false);
    }
}
