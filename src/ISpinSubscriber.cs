/// <summary>
/// Subscriber told of spin state changes through one boolean flag.
/// </summary>
public interface ISpinSubscriber : ISubscriber
{
    void OnSpinStateChange(bool state);
}
