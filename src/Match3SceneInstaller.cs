/*
 * Binds only the scene resource holder for this scene, as a single instance built when the
 * container starts.
 */
using FluxCore;
using PuzzleCafe.Installer;
using Zenject;

public class Match3SceneInstaller : MonoInstaller<Match3SceneInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<SceneResourceHolder>().FromMethod(SingletonComponent<SceneResourceHolder>.Inject).AsSingle().NonLazy();
    }
}
