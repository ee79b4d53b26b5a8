/*
 * Serializable idle entry for one character, exposing weight and priority through interfaces, with
 * quest conditions that IdleManager filters on.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class IdleData : IWeighted, IPrioritised
{
    public int Id;
    public int CharacterId;
    public string CutsceneName;
    public int Weight;
    public int Priority;
    
    public List<int> QuestRequirements;
    public List<int> QuestNotCompleteRequirements;
    public IdleMode IdleMode;

    public int GetWeight() => Weight;
    public int GetPriority() => Priority;
}
