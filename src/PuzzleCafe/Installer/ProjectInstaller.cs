/*
 * Registers the game's global services in the project-wide Zenject container, after first
 * installing two other installers' bindings into it. Most managers come from
 * SingletonComponent<T>.Inject, while the others are new components on fresh GameObjects or plain
 * objects the container builds. Nearly all are single and NonLazy, so they exist as soon as the
 * container starts; the three exchange handlers are made only on first request. A few bindings use
 * WhenInjectedInto so that a version patch, the popup prefab, the updater settings and the
 * rate-app handler each reach just one consumer.
 */
using FluxCore;
using FluxCore.Api;
using FluxCore.Social;
using Match3;
using Match3.Awards;
using Match3.Powerups;
using UnityEngine;
using Zenject;
using Sounds = FluxCore.Sounds;
using com.calnero.managers.cheatManager;
using com.calnero.RateApp;
using com.calnero.sounds;
using com.calnero.utils;
using ManorCafe.VersionPatch;
using com.calnero.puzzlecafe;

namespace PuzzleCafe.Installer
{
    public class ProjectInstaller : MonoInstaller<ProjectInstaller>
    {
        /// <summary>
        /// Prefab assigned in the Inspector and passed, through the binding below, only to
        /// VersionUpdaterSettings.
        /// </summary>
        [SerializeField] private GameObject VersionUpdatePopup;

        public override void InstallBindings()
        {
            // Both sub-installers bind into this same container, so anything they register can be
            // resolved by the bindings below.
            Install<FluxInstaller>();

            Install<TorrerenInstaller>();

            // VersionUpdaterSettings asks for a List<VersionPatchBase>, and Zenject fills such a
            // list from every matching binding, so this line makes the list hold one
            // VersionPatch_1_2_0; each further patch needs its own conditional binding.
            Container.Bind<VersionPatchBase>().To<VersionPatch_1_2_0>().WhenInjectedInto<VersionUpdaterSettings>();
            // Scoping to VersionUpdaterSettings keeps this bare GameObject binding from answering
            // any other class's GameObject request.
            Container.Bind<GameObject>().FromInstance(VersionUpdatePopup).WhenInjectedInto<VersionUpdaterSettings>();
            // Not marked AsSingle, so a new settings object is made for each injection into
            // VersionUpdater; as VersionUpdater is single, that means one.
            Container.BindInterfacesAndSelfTo<VersionUpdaterSettings>().FromNew().WhenInjectedInto<VersionUpdater>();
            // NonLazy creates the updater on a new GameObject as soon as the container is built,
            // even though nothing asks for it.
            Container.Bind<VersionUpdater>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<FirebaseInit>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            // These handlers are single but lazy: each is constructed on its first request.
            Container.Bind<ScoreExchangeHandler>().FromNew().AsSingle();
            Container.Bind<UnlimitedLifeExchangeHandler>().FromNew().AsSingle();
            Container.Bind<BoosterExchangeHandler>().FromNew().AsSingle();
            
            // FromMethod hands instance creation to SingletonComponent<T>.Inject; the container
            // only stores and shares what that method returns.
            Container.Bind<MockScoreManager>().FromMethod(SingletonComponent<MockScoreManager>.Inject).AsSingle().NonLazy();
            Container.Bind<SkinInfoManager>().FromMethod(SingletonComponent<SkinInfoManager>.Inject).AsSingle().NonLazy();
            Container.Bind<UnlockManager>().FromMethod(SingletonComponent<UnlockManager>.Inject).AsSingle().NonLazy();
            Container.Bind<FoodManager>().FromMethod(SingletonComponent<FoodManager>.Inject).AsSingle().NonLazy();
            Container.Bind<SpinManager>().FromMethod(SingletonComponent<SpinManager>.Inject).AsSingle().NonLazy();
            Container.Bind<SpinNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<PopupManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<PaymentListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            // With no From clause, the container constructs SessionCounter itself and injects its
            // dependencies.
            Container.Bind<SessionCounter>().AsSingle().NonLazy();
            Container.Bind<AreaDataManager>().FromMethod(SingletonComponent<AreaDataManager>.Inject).AsSingle().NonLazy();
            Container.Bind<CharacterInfoManager>().FromMethod(SingletonComponent<CharacterInfoManager>.Inject).AsSingle().NonLazy();
            Container.Bind<ComebackManager>().FromMethod(SingletonComponent<ComebackManager>.Inject).AsSingle().NonLazy();
            Container.Bind<GlobalExceptionHandler>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<OfflineConflictResolver>().FromMethod(SingletonComponent<OfflineConflictResolver>.Inject).AsSingle().NonLazy();
            // BindInterfacesAndSelfTo also registers the listener under each interface it
            // implements, so it can be resolved by interface type as well.
            Container.BindInterfacesAndSelfTo<DiskFullListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MultipleSessionListener>().AsSingle().NonLazy();
            Container.Bind<LifeManager>().FromMethod(SingletonComponent<LifeManager>.Inject).AsSingle().NonLazy();
            Container.Bind<LifeFullNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<LoadingManager>().AsSingle().NonLazy();
            Container.Bind<BadgeManager>().FromMethod(SingletonComponent<BadgeManager>
                .Inject).AsSingle().NonLazy();

            // Zenject signals must be declared on the container before they can be injected or
            // fired.
            Container.DeclareSignal<SceneReadySignal>();
            Container.DeclareSignal<MainSceneLoaderCompleteSignal>();

            Container.DeclareSignal<SpecialOfferSignal>();
            Container.Bind<SpecialOfferManager>().FromMethod(SingletonComponent<SpecialOfferManager>.Inject).AsSingle().NonLazy();
            Container.Bind<SpecialOfferNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            
            Container.Bind<MessageManager>().FromMethod(SingletonComponent<MessageManager>.Inject).AsSingle().NonLazy();
            Container.Bind<FriendManager>().FromMethod(SingletonComponent<FriendManager>.Inject).AsSingle().NonLazy();
            Container.Bind<SocialInteractionManager>().FromMethod(SingletonComponent<SocialInteractionManager>.Inject).AsSingle().NonLazy();
            
            Container.Bind<LevelManager>().FromMethod(SingletonComponent<LevelManager>.Inject).AsSingle().NonLazy();
            Container.Bind<TutorialManager>().FromMethod(SingletonComponent<TutorialManager>.Inject).AsSingle().NonLazy();
            Container.Bind<Match3ResultTracker>().FromMethod(SingletonComponent<Match3ResultTracker>.Inject).AsSingle().NonLazy();
            Container.Bind<OutOfMovesOfferManager>().FromMethod(SingletonComponent<OutOfMovesOfferManager>.Inject).AsSingle().NonLazy();

            // Only RateAppManager receives this handler, as itself or through any interface it
            // implements; no other request sees it.
            Container.BindInterfacesAndSelfTo<RateAppHandler>().FromNew().WhenInjectedInto<RateAppManager>();
            Container.Bind<RateAppManager>().FromMethod(SingletonComponent<RateAppManager>.Inject).AsSingle().NonLazy();

            Container.Bind<CheatManager>().FromMethod(SingletonComponent<CheatManager>.Inject).AsSingle().NonLazy();
            var secretCode = new[] {1, 1, 6, 4};
            // WithArguments passes the float, the int array and the Vector2Int to
            // CheatActivateListener, where they are matched by type on injection.
            Container.Bind<CheatActivateListener>().FromNewComponentOnNewGameObject().AsSingle().WithArguments(1f,secretCode, new Vector2Int(3,2)).NonLazy();       

           
            Container.Bind<SpeechManager>().FromMethod(SingletonComponent<SpeechManager>.Inject).AsSingle().NonLazy();
        }
    }
}
