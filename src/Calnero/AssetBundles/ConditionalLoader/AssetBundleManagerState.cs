/*
 * The stages of the bundle manager's start, reported through its status signal.
 */
namespace Calnero.AssetBundles.ConditionalLoader
{
    public enum AssetBundleManagerState
    {
        Initializing,
        Loading,
        Done,
        Error
    }
}
