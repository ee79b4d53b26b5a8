namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// The player's progress level that decides which bundles are loaded at start (see
    /// AssetBundleManager).
    /// </summary>
    public interface ILevelProvider
    {
        bool IsReady();
        int GetLevel();
    }
}
