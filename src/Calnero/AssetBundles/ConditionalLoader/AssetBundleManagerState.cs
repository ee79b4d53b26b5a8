namespace Calnero.AssetBundles.ConditionalLoader
{
    public enum AssetBundleManagerState
    {
        Initializing,
        Downloading,
        Loading,
        Done,
        Error
    }
}
