// Stand-in for Unity's UnityEngine.Screen: a phone's landscape screen of 1136x640; the host may set another size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1136;
        public static int height = 640;
    }
}
