// Stand-in for Unity's UnityEngine.BoxCollider: a Collider.
namespace UnityEngine
{
    public class BoxCollider : Collider { }
}
