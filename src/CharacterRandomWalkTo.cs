/*
 * Sends a character to one locator picked at random from a configured list, using only locators
 * whose area is unlocked. The command completes after the walk. It completes at once if no listed
 * area is unlocked, or if the character already stands within 0.5 units of the chosen locator.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Zenject;
using System.Collections.Generic;
using com.calnero.puzzlecafe;

public class CharacterRandomWalkTo : CutsceneCommand
{
    [Inject]
    private LocatorLoader _locatorLoader;
    [Inject]
    private CharacterManager _characterManager;
    [Inject]
    private UnlockManager _unlockManager;

    private string _characterName;
    private List<LocatorData> _locators = new List<LocatorData>();

    public override void Start()
    {
        base.Start();

        CharacterControl cc = _characterManager.CreateOrGetCharacter(_characterName);

        var areas = _locators.FindAll(l => _unlockManager.IsUnlocked(UnlockType.Area, l.AreaId));
        if (areas.Count == 0)
        {
            Complete();
            return;
        }
        LocatorData locatorData = areas.GetRandomElement();

        MapLocator locator = _locatorLoader.GetLocator(locatorData.AreaId,locatorData.Name);

        if (Vector3.Distance(cc.transform.position, locator.transform.position) > 0.5f)
        {
            cc.MoveTo(locator.transform, (success, status) => { Complete(); });
        }
        else
        {
            Complete();
        }
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        var areaIds = commandData.GetParam("LocatorAreaIds").Trim();
        var names = commandData.GetParam("LocatorNames").Trim();
        // The two lists pair up by index: LocatorAreaIds "1,2" with LocatorNames "Door, Table"
        // gives (1, "Door") and (2, "Table"). An id that is not an integer throws, and more names
        // than ids runs past the end of the id array.
        int[] intAreaIds = System.Array.ConvertAll(areaIds.Split(','), int.Parse);
        var stringNames = names.Split(',');
        for (int i = 0; i < stringNames.Length; i++)
        {
            _locators.Add(new LocatorData(intAreaIds[i] , stringNames[i].Trim()));
        }
        
    }
}
