// Stand-in for Unity's UnityEngine.Screen: a phone's portrait screen of 640x1136.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 640;
        public static int height => 1136;
    }
}
