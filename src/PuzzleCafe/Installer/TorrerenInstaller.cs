/*
 * Registers shared game services in a container: inventory, exchange, configuration, social, time,
 * localization, sound, notifications, payments, task services, quests and requirements. Most come
 * from SingletonComponent<T>.Inject as one instance built at startup. The language-changed and
 * sound and music toggle signals are declared beside their related services. Payments and
 * requirements are bound as interfaces mapped to concrete classes.
 */
using com.calnero.core.objective;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.notification;
using com.calnero.quests;
using com.calnero.requirements;
using com.calnero.sounds;
using com.calnero.tracer;
using FluxCore;
using UnityEngine;
using Zenject;

namespace PuzzleCafe.Installer {
    public class TorrerenInstaller : Installer<TorrerenInstaller> {

        public override void InstallBindings() {

            Container.Bind<InventoryManager>()
                .FromMethod(SingletonComponent<InventoryManager>.Inject).AsSingle().NonLazy();

            Container.Bind<ExchangeManager>()
                .FromMethod(SingletonComponent<ExchangeManager>.Inject).AsSingle().NonLazy();

            Container.Bind<GameConfigurationManager>()
                .FromMethod(SingletonComponent<GameConfigurationManager>.Inject).AsSingle().NonLazy();

            Container.Bind<SocialApiManager>()
                .FromMethod(SingletonComponent<SocialApiManager>.Inject).AsSingle().NonLazy();

            Container.Bind<TimeManager>()
                .FromMethod(SingletonComponent<TimeManager>.Inject).AsSingle().NonLazy();

            //Language
            Container.DeclareSignal<com.calnero.localization.LanguageChangedSignal>();
            Container.Bind<com.calnero.localization.LocalizationManager>().FromMethod(
                SingletonComponent<com.calnero.localization.LocalizationManager>.Inject).AsSingle().NonLazy();

            //Sounds
            Container.DeclareSignal<SoundToggleSignal>();
            Container.DeclareSignal<MusicToggleSignal>();
            Container.Bind<SoundManager>()
                .FromMethod(SingletonComponent<SoundManager>.Inject).AsSingle().NonLazy();

            //Notifications
            Container.Bind<NotificationManager>()
                .FromMethod(SingletonComponent<NotificationManager>.Inject).AsSingle().NonLazy();

            // The periodic notification setter gets a new GameObject holding the component, rather
            // than going through SingletonComponent.
            Container.Bind<PeriodicNotificationSetter>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

            //Payments
            Container.Bind<IPaymentHandler>().To<PaymentHandler>().AsSingle();
            Container.Bind<FluxPaymentManager>().FromMethod(SingletonComponent<FluxPaymentManager>.Inject).AsSingle().NonLazy();

            Container.Bind<TaskTypeService>().FromMethod(
                SingletonComponent<TaskTypeService>.Inject).AsSingle().NonLazy();

            Container.Bind<TaskTraceService>().FromMethod(
                SingletonComponent<TaskTraceService>.Inject).AsSingle().NonLazy();

            // QuestManager has no NonLazy, so unlike the task services above it, it is only built
            // when first resolved.
            Container.Bind<QuestManager>().FromMethod(
                SingletonComponent<QuestManager>.Inject).AsSingle();

            // Requests for IRequirementController get one shared RequirementController, created on
            // first request.
            Container.Bind<IRequirementController>().To<RequirementController>().AsSingle();

        }
    }
}
