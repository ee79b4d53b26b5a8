/*
 * Zenject installer for the cutscene test scene. It binds the managers the scene needs as single
 * instances and adds the cutscene bindings. Most bindings are NonLazy, so their instances are
 * created when the container is built rather than on first injection. Components come either from
 * new GameObjects or from FluxCore.SingletonComponent's Inject method. It also declares four
 * signals and a GameObjectInjector factory.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using PuzzleCafe.Installer;
using com.calnero.puzzlecafe;
using com.calnero.managers;

public class CutsceneTestSceneInstaller : MonoInstaller<MainSceneInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<PopupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<CustomerManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<CharacterManager>().AsSingle().NonLazy();
        Container.Bind<SeatingManager>().AsSingle().NonLazy();
        Container.Bind<CustomerGroupManager>().FromMethod(FluxCore.SingletonComponent<CustomerGroupManager>.Inject).AsSingle().NonLazy();
        Container.Bind<SceneResourceHolder>().FromMethod(FluxCore.SingletonComponent<SceneResourceHolder>.Inject).AsSingle().NonLazy();
        // CutsceneInstaller adds its bindings to this same container.
        Container.Install<CutsceneInstaller>();

        #region itemStuff
        Container.Bind<ItemDataManager>().FromMethod(FluxCore.SingletonComponent<ItemDataManager>.Inject).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<com.calnero.puzzlecafe.AreaLoader>().AsSingle().NonLazy();

        Container.Bind<LocatorLoader>().AsSingle().NonLazy();
        Container.Bind<TaskIconProvider>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<SkinInfoManager>().FromMethod(FluxCore.SingletonComponent<SkinInfoManager>.Inject).AsSingle().NonLazy();
        // PromtOverlay is taken from an existing component in the scene hierarchy, inactive
        // objects included, and it is not NonLazy.
        Container.Bind<PromtOverlay>().FromComponentInHierarchy(null, true);
        Container.DeclareSignal<SkinSelectionSignal>();
        Container.DeclareSignal<NameEnterSignal>();
        Container.DeclareSignal<PetNameEnterSignal>();
        Container.DeclareSignal<CutsceneSignal>();
        Container.Bind<DialogManager>().FromMethod(FluxCore.SingletonComponent<DialogManager>.Inject).AsSingle().NonLazy();
        Container.BindFactory<GameObject, GameObjectInjector.Factory>();
        Container.Bind<GameObjectInjector>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<SkinSelectionUIHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<UITweenHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        // AtlasManager has no NonLazy, so its object is only created when something first resolves
        // it.
        Container.Bind<AtlasManager>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<LoadingManager>().AsSingle().NonLazy();
        Container.Bind<ExtendedQuestManager>().FromMethod(FluxCore.SingletonComponent<ExtendedQuestManager>.Inject).AsSingle().NonLazy();
        Container.Bind<ItemInteractionManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        #endregion
    }
}
