// Stand-in for UiParticles: the UI particle graphic the project names
namespace UiParticles
{
    public class UiParticles : UnityEngine.UI.MaskableGraphic { }
}
