/*
 * Adds cutscene bindings to whichever container installs it: a cutscene manager singleton, a
 * factory that builds commands from command data and a string, and the command types.
 */
using FluxCore;
using UnityEngine;
using Zenject;

namespace PuzzleCafe.Installer {
    public class CutsceneInstaller : Installer<CutsceneInstaller> {

        public override void InstallBindings() {
            Container.Bind<CutsceneManager>()
                .FromMethod(SingletonComponent<CutsceneManager>.Inject).AsSingle().NonLazy();

            Container.BindFactory<CutsceneCommandData, string, CutsceneCommand, CutsceneCommand.Factory>();


            // Each type found deriving from CutsceneCommand binds to itself and is created new per
            // resolve.
            Container.Bind(x => x.AllTypes().DerivingFrom<CutsceneCommand>()).FromNew().AsTransient().NonLazy();
        }
    }
}
