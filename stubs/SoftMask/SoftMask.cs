// Stand-in for SoftMask (SoftMasking): the component the included samples switch on and off
namespace SoftMasking
{
    public class SoftMask : UnityEngine.EventSystems.UIBehaviour { }
}
