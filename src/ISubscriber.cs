/// <summary>
/// Anything a manager can hand events to (AddDelegate/RemoveDelegate); managers pick the interfaces
/// they serve.
/// </summary>
public interface ISubscriber
{
}
