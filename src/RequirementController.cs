/*
 * Evaluates requirements against quest and player data, and returns false for every requirement
 * until ExtendedQuestManager reports that it is active and ready. A quest requirement passes when
 * QuestManager finds the quest by id and that quest is accepted or completed. Both minimum
 * requirements compare the Level in the "Common" flux data with the requirement value. Any
 * requirement type not handled by the switch falls through to false.
 */
using com.calnero.managers;
using com.calnero.quests;
using com.calnero.requirements;
using FluxCore;
using FluxCore.DataGenerator;
using System.Collections.Generic;
using UnityEngine;

public class RequirementController : IRequirementController
{
    public bool CheckRequirement(Requirement requirement)
    {
        if (!BaseManager<ExtendedQuestManager>.IsManagerActiveAndReady())
        {
            return false;
        }
        bool returnValue = false;
        switch (requirement.Type)
        {
            case RequirementType.Quest:
                Quest quest = SingletonComponent<QuestManager>.Instance.questCollection.FindQuestById(
                        requirement.Value
                );
                // A quest id that is not found counts as unmet instead of throwing.
                returnValue = quest != null && (quest.isAccepted || quest.isCompleted);
                break;
            case RequirementType.MinimumCaffeine:
                returnValue = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common").Level >= requirement.Value;
                break;
            case RequirementType.MinimumLevel:
                returnValue = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common").Level >= requirement.Value;
                break;
        }

        return returnValue;
    }

    public int CompareByLevel(List<Requirement> firstRequirements, List<Requirement> secondRequirements)
    {
        return 1;
    }

    public string ToString(Requirement requirement)
    {
        return "test requirement";
    }
}
