/*
 * Registers the cutscene editor scene's services in the Zenject container. These are the customer,
 * seating, dialog, quest and item managers, the CutsceneInstaller bindings, UI helpers and the
 * skin, name, pet-name and cutscene signals. Most bindings are AsSingle and NonLazy, so the
 * container builds one instance of each at startup rather than on first request. It closely
 * follows MainSceneInstaller. It leaves out the idle manager, the scene resource holder, the task
 * icon provider and the area unlock listener, and it takes the prompt overlay from the scene.
 */
using FluxCore;
using PuzzleCafe.Installer;
using Zenject;
using UnityEngine;
using com.calnero.sounds;
using com.calnero.requirements;

public class CutsceneEditorSceneInstaller : MonoInstaller<MainSceneInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<CustomerManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<CharacterManager>().AsSingle().NonLazy();
        Container.Bind<SeatingManager>().AsSingle().NonLazy();
        Container.Bind<CustomerGroupManager>().FromMethod(SingletonComponent<CustomerGroupManager>.Inject).AsSingle().NonLazy();
        CutsceneInstaller.Install(Container);
        Container.Bind<ItemDataManager>().FromMethod(SingletonComponent<ItemDataManager>.Inject).AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<com.calnero.puzzlecafe.AreaLoader>().AsSingle().NonLazy();
        Container.Bind<LocatorLoader>().AsSingle().NonLazy();
        // PromtOverlay is not created here: Zenject looks up an existing component in the scene
        // hierarchy, so the scene must already contain one.
        Container.Bind<PromtOverlay>().FromComponentInHierarchy();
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
        // Without NonLazy, the atlas manager's new GameObject is only created when something first
        // requests it.
        Container.Bind<AtlasManager>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<ExtendedQuestManager>().FromMethod(SingletonComponent<ExtendedQuestManager>.Inject).AsSingle().NonLazy();
        Container.Bind<ItemInteractionManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
    }
}
