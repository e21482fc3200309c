// Stand-in for UnityEngine.ParticleSystem (Unity engine): play state, start colour and particle budget, no particles.
namespace UnityEngine {
    public class ParticleSystem : Component {
        public Color startColor { get; set; } = Color.white;
        public int maxParticles { get; set; } = 1000;
        public bool isPlaying { get; private set; } = true;
        public bool isPaused { get; private set; }
        public bool isStopped => !isPlaying && !isPaused;

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { isPlaying = false; isPaused = true; }
        public void Stop() { isPlaying = false; isPaused = false; }

        public struct Particle {
            public Vector3 position;
            public Color startColor;
        }
    }
}
