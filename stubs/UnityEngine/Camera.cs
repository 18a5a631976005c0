// Stand-in for Unity's UnityEngine.Camera: state only (nothing is rendered here).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
    }
}
