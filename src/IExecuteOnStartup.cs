/// <summary>
/// Contract for an object with one startup action, run through ExecuteInstant.
/// </summary>
public interface IExecuteOnStartup
{
    void ExecuteInstant();
}
