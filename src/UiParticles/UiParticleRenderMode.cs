/*
 * Chooses how UI particles are drawn: as plain billboards or as stretched billboards.
 */
namespace UiParticles
{
    public enum UiParticleRenderMode
    {
        Billboard = 0,
        StreachedBillboard = 1
    }
}
