/*
 * Binds only a scene resource holder and the GameObject injector with its factory, so this scene
 * can inject into objects without the other scene managers.
 */
using FluxCore;
using PuzzleCafe.Installer;
using Zenject;
using UnityEngine;

public class LevelTestMapSceneInstaller : MonoInstaller<LevelTestMapSceneInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<SceneResourceHolder>().FromMethod(SingletonComponent<SceneResourceHolder>.Inject).AsSingle().NonLazy();
        // Instance injector
        Container.BindFactory<GameObject, GameObjectInjector.Factory>();
        Container.Bind<GameObjectInjector>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
    }
}
