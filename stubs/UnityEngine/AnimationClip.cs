// Stand-in for Unity's UnityEngine.AnimationClip: a named clip (nothing is animated here).
namespace UnityEngine
{
    public class AnimationClip : Object { }
}
