// Stand-in for Unity's UnityEngine.Collider: whether the object takes touches (NGUI reads it).
namespace UnityEngine
{
    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
    }
}
