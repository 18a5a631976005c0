// Stand-in for Unity's UnityEngine.ParticleSystem: its speed only (nothing is drawn here).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [field: SerializeField] public float playbackSpeed { get; set; } = 1f;

        public void Play() { }
        public void Stop() { }
    }
}
