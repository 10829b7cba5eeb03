/*
 * Settings for a particle effect: a resource path and whether it starts playing, on by default.
 */
namespace Homebrew.Components
{
    public class ParticleData
    {
        public string ParticlePath;
        public bool PlayOnAwake = true;
    }
}
