using Zenject;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Fired with the manager's status whenever its start progresses.
    /// </summary>
    public class AssetBundleManagerStatusSignal : Signal<AssetBundleManagerStatusSignal, AssetBundleManager.StatusInfo>
    {
    }
}
