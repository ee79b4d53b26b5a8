namespace com.calnero.quests
{
    /// <summary>
    /// Told by QuestManager (AddDelegate) of every quest that is activated or changes state.
    /// </summary>
    public interface IQuestSubscriber : ISubscriber
    {
        void QuestRefreshed(ActiveQuest quest);
    }
}
