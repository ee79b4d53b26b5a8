using Zenject;

namespace Calnero.AssetBundles.ConditionalLoader.Installer
{
    /// <summary>
    /// Binds the bundle manager (made at once) and its status signal.
    /// </summary>
    public class AssetBundleManagerInstaller : Installer<AssetBundleManagerInstaller>
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<AssetBundleManagerStatusSignal>();
            Container.Bind<AssetBundleManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        }
    }
}
