/*
 * Zenject installer for asset-bundle loading. It installs the bundle manager's own installer and
 * binds the asset loader as a single instance built with "collections". It picks a resolution
 * suffix before binding the settings instance, confirms every download through
 * DownloadConfirmAlways, and provides levels from bundles as a singleton.
 */
using Calnero.AssetBundles.ConditionalLoader;
using UnityEngine;
using Zenject;

namespace PuzzleCafe.Installer {
    public class AssetBundleInstaller : MonoInstaller<AssetBundleInstaller> {
        public AssetBundleManagerSettings BundleSettings;
        public override void InstallBindings() {
            Container.Install<Calnero.AssetBundles.ConditionalLoader.Installer.AssetBundleManagerInstaller>();
            Container.Bind<com.calnero.core.assetloader.IAssetLoader>().To<Calnero.AssetBundles.ConditionalLoader.AssetLoader>()
                .AsSingle().WithArguments("collections");

            // Runs before the settings are bound, so the bound instance already carries the
            // suffix.
            SetResolution(ref BundleSettings);
            Container.Bind<AssetBundleManagerSettings>().FromInstance(BundleSettings);

            Container.BindFactory<DownloadInfo, IDownloadConfirm, DownloadConfirmFactory>()
                .To<DownloadConfirmAlways>();
            Container.Bind<ILevelProvider>().To<BundleLevelProvider>().AsSingle();
        }

        private void SetResolution(ref AssetBundleManagerSettings settings) {
            // Displays taller than 800 pixels get "hd" and others "sd", e.g. 1080 gives hd and 720
            // gives sd.
            settings.AssetResolutionSuffix = Screen.currentResolution.height > 800 ? "hd" : "sd";
        }
    }
}
