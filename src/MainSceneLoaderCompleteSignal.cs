/*
 * Zenject signal fired when main scene startup has finished.
 */
using Zenject;

public class MainSceneLoaderCompleteSignal : Signal<MainSceneLoaderCompleteSignal>
{
}
