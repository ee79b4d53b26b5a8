/*
 * Registers the main scene's services in the Zenject container: customer, seating, idle, dialog,
 * item and quest managers, area and locator loading, UI helpers, task icons and an area unlock
 * listener. It also declares the skin, name, pet-name and cutscene signals. Most bindings are
 * AsSingle and NonLazy, so one instance of each is built when the container starts. Some come from
 * SingletonComponent<T>.Inject, and others get a new GameObject holding the component.
 */
using FluxCore;
using PuzzleCafe.Installer;
using UnityEngine;
using Zenject;

public class MainSceneInstaller : MonoInstaller<MainSceneInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<CustomerManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<CharacterManager>().AsSingle().NonLazy();
        Container.Bind<SeatingManager>().AsSingle().NonLazy();
        Container.Bind<CustomerGroupManager>().FromMethod(SingletonComponent<CustomerGroupManager>.Inject).AsSingle().NonLazy();
        Container.Bind<IdleManager>().FromMethod(SingletonComponent<IdleManager>.Inject).AsSingle().NonLazy();
        Container.Bind<SceneResourceHolder>().FromMethod(SingletonComponent<SceneResourceHolder>.Inject).AsSingle().NonLazy();
        Container.Bind<ItemInteractionManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        // Install runs CutsceneInstaller's bindings against this same container, so the cutscene
        // manager and command factory share this scene's scope.
        PuzzleCafe.Installer.CutsceneInstaller.Install(Container);
        Container.Bind<ItemDataManager>().FromMethod(SingletonComponent<ItemDataManager>.Inject).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<com.calnero.puzzlecafe.AreaLoader>().AsSingle().NonLazy();
        Container.Bind<LocatorLoader>().AsSingle().NonLazy();
        Container.Bind<DialogManager>().FromMethod(SingletonComponent<DialogManager>.Inject).AsSingle().NonLazy();
        Container.DeclareSignal<SkinSelectionSignal>();
        Container.DeclareSignal<NameEnterSignal>();
        Container.DeclareSignal<PetNameEnterSignal>();
        Container.DeclareSignal<CutsceneSignal>();
        // Instance injector
        Container.BindFactory<GameObject, GameObjectInjector.Factory>();
        Container.Bind<GameObjectInjector>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<SkinSelectionUIHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<UITweenHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<ExtendedQuestManager>().FromMethod(SingletonComponent<ExtendedQuestManager>.Inject).AsSingle().NonLazy();
        // AtlasManager lacks NonLazy, so it is only built when first resolved.
        Container.Bind<AtlasManager>().FromMethod(SingletonComponent<AtlasManager>.Inject).AsSingle();
        Container.Bind<TaskIconProvider>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        // BindInterfacesAndSelfTo lets the unlock listener be resolved both as itself and through
        // any interface it implements, all sharing one instance.
        Container.BindInterfacesAndSelfTo<AreaUnlockListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
    }
}
