/// <summary>
/// Subscriber notified when a gift request arrives and when one is accepted.
/// </summary>
public interface IGiftRequestSubscriber : ISubscriber
{
    void GiftRequestReceived();
    void GiftRequestAccepted();
}
