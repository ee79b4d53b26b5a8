namespace FluxCore
{
    /// <summary>
    /// Told about the device's network (ConnectionManager): lost, back on a local or mobile
    /// network, still lost after the subscriber's delay.
    /// </summary>
    public interface IConnectionSubscriber : ISubscriber
    {
        void OnConnectionLoss();
        void OnConnectToLocal();
        void OnConnectToMobil();
        void LateConnectionLoss();
    }
}
