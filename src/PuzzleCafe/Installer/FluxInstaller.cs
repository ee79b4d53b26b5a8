/*
 * Registers the Flux data layer. The connection, log, flux and data managers are singletons built
 * at startup, and a data validation service is added alongside them.
 */
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

namespace PuzzleCafe.Installer {
    public class FluxInstaller : Installer<FluxInstaller> {

        public override void InstallBindings() {
            Container.Bind<ConnectionManager>()
                .FromMethod(SingletonComponent<ConnectionManager>.Inject).AsSingle().NonLazy();

            Container.Bind<LogManager>()
                .FromMethod(SingletonComponent<LogManager>.Inject).AsSingle().NonLazy();

            Container.Bind<FluxManager>()
                .FromMethod(SingletonComponent<FluxManager>.Inject).AsSingle().NonLazy();

            Container.Bind<DataManager>()
                .FromMethod(SingletonComponent<DataManager>.Inject).AsSingle().NonLazy();

            // DataValidation is a plain class, not a scene component. BindInterfacesAndSelfTo
            // makes any interface it implements resolve to this same instance.
            Container.BindInterfacesAndSelfTo<DataValidation>().AsSingle().NonLazy();
        }
    }
}
