// Stand-in for Unity's UnityEngine.AnimationClip: a named clip of some length (nothing is animated here).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }
}
