// Stand-in for Unity's UnityEngine.ParticleSystem: state only (nothing is drawn here).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [field: SerializeField] public float playbackSpeed { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
