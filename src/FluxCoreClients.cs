/// <summary>
/// The server's client channels; FluxCoreClient counts requests and response times per channel.
/// </summary>
public enum FluxCoreClients
{
    FluxUserClient,
    FluxDataClient,
    FluxLogClient,
    FluxSocialClient
}
