namespace com.calnero.core.objective
{
    /// <summary>
    /// Told by QuestManager (AddDelegate) of every change of an active task.
    /// </summary>
    public interface ITaskSubscriber : ISubscriber
    {
        void TaskRefreshed(ActiveTask activeTask);
    }
}
