/// <summary>
/// Subscriber notified when a gift arrives and when one is accepted.
/// </summary>
public interface IGiftSubscriber : ISubscriber
{
    void GiftReceived();
    void GiftAccepted();
}
