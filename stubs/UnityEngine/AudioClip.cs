// Stand-in for Unity's UnityEngine.AudioClip: a sound's length only (no sound device here).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
    }
}
