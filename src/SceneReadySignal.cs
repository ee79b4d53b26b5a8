/*
 * Parameterless Zenject signal that LoadingManager and Preloader listen to.
 */
using Zenject;

public class SceneReadySignal : Signal<SceneReadySignal>
{
}
