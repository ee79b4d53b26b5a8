/*
 * Records ids of finished cutscenes without duplicates; adding an id already present does nothing,
 * and each check is a linear search of the list.
 */
using System.Collections.Generic;

public class CutsceneProgressInfo
{
    public List<int> completedCutsceneList = new List<int>();

    public void AddCompletedCutscene(int cutsceneId)
    {
        if (completedCutsceneList.Contains(cutsceneId))
        {
            return;
        }

        completedCutsceneList.Add(cutsceneId);
    }

    public bool IsCutsceneCompleted(int cutsceneId)
    {
        return completedCutsceneList.Contains(cutsceneId);
    }
}
