// Stand-in for Unity's UnityEngine.Vector2: a plain 2D vector.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }
}
