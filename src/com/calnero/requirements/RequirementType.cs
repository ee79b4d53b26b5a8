namespace com.calnero.requirements
{
    /// <summary>
    /// What a requirement's Value means. QUEST is the same member as Quest, under the spelling
    /// the quest graphs use.
    /// </summary>
    public enum RequirementType
    {
        Quest,
        QUEST = Quest,
        MinimumLevel,
        MinimumCaffeine
    }
}
