// Stand-in for the Unity engine's ParticleSystem: it keeps whether it plays; no particle is made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private readonly EmissionModule m_emission = new EmissionModule();

        public class EmissionModule
        {
            public bool enabled { get; set; } = true;
        }

        public bool isPlaying { get; private set; }
        public float startSpeed { get; set; } = 5f;

        public EmissionModule emission
        {
            get { return m_emission; }
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Simulate(float t) { }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
