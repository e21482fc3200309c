// Stand-in for UnityEngine.ParticleSystem (Unity engine): pause state, start colour and particle budget, no particles.
namespace UnityEngine {
    public class ParticleSystem : Component {
        public Color startColor { get; set; } = Color.white;
        public int maxParticles { get; set; } = 1000;
        public bool isPaused { get; private set; }

        public void Pause() { isPaused = true; }

        public struct Particle { }
    }
}
