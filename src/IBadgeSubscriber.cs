/// <summary>
/// Subscriber that names its badge and is told when the badge turns on or off.
/// </summary>
public interface IBadgeSubscriber : ISubscriber
{
    string GetBadgeName();
    void OnBadgeStateChanged(bool state);
}
