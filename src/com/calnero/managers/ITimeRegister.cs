namespace com.calnero.managers
{
    /// <summary>
    /// Owner of time entries: told when the entry under subscribeKey ran out, callTimes times
    /// (periods missed while away count).
    /// </summary>
    public interface ITimeRegister
    {
        void onTimeFinish(string subscribeKey, int callTimes = 1);
    }
}
