// Stand-in for Unity's UnityEngine.ParticleSystem: Play and Stop only (nothing is drawn here).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }
}
