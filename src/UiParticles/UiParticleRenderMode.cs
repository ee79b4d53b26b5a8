/*
 * Two render modes for UI particles, with plain Billboard as zero.
 */
namespace UiParticles
{
    public enum UiParticleRenderMode
    {
        Billboard,
        StreachedBillboard
    }
}
