namespace FluxCore
{
    /// <summary>
    /// Told about the state of the game server connection (ConnectionManager).
    /// </summary>
    public interface IBaseConnectionSubscriber
    {
        void OnFluxConnectionLoss();
        void OnFluxConnectionRestored();
        void OnFluxInitConnectionFail();
        void OnUnknownError();
    }
}
