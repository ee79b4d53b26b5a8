namespace FluxCore
{
    /// <summary>
    /// Which server the client talks to: MOCK is the local stand-in, Prod the live game.
    /// </summary>
    public enum DevelopmentPlatform
    {
        MOCK,
        Prod
    }
}
