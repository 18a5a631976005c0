// Stand-in for Unity's UnityEngine.Screen: the size that the host sets.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => Host.ScreenWidth;
        public static int height => Host.ScreenHeight;
    }
}
