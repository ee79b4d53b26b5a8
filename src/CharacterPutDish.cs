/*
 * Serves a dish to a character at its current locator and plays the seated eating action,
 * completing the cutscene command when that action ends.
 */
using UnityEngine;
using DG.Tweening;
using Zenject;
using com.calnero.puzzlecafe;
using com.calnero.xml;

public class CharacterPutDish : CutsceneCommand
{
    [Inject]
    private CharacterManager _characterManager;
    [Inject]
    private FoodManager _foodManager;

    private string _characterName;
    private string _foodId;

    public override void Start()
    {
        base.Start();

        CharacterControl cc = _characterManager.CreateOrGetCharacter(_characterName);
        CharacterAI characterAI = cc.GetComponent<CharacterAI>();

        // If this does not hold, the command completes at once without serving the dish.
        if (characterAI.GetCurrentLocator() != null && characterAI.GetCurrentLocator().HasStandLocator())
        {
            // The food is looked up by the id read in ProcessCommandData and passed to the
            // character's AI.
            FoodInfo food = _foodManager.GetFood(_foodId);
            characterAI.PutDish(food);
            // Unlike CharacterPlayAnimation, this call passes a null duration to PlayAction.
            cc.PlayAction("SitEat",null, () => Complete());
        }
        else
        {
            Complete();
        }
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _foodId = commandData.GetParam("FoodId");
    }
}
