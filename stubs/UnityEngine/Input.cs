// Stand-in for Unity's UnityEngine.Input: the one pointer that the host moves and presses (Host.SetPointer).
namespace UnityEngine
{
    public static class Input
    {
        internal static bool s_held, s_down;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) => button == 0 && s_held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;

        internal static void Clear()
        {
            s_held = s_down = false;
            mousePosition = Vector3.zero;
        }
    }
}
