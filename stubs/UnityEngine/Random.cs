// Stand-in for Unity's UnityEngine.Random: a seeded System.Random (Host.Reset seeds it).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random(0);

        public static void InitState(int seed) => s_random = new System.Random(seed);

        // 0..1, both ends included, as in Unity.
        public static float value => s_random.Next(1 << 24) / (float)((1 << 24) - 1);

        // max exclusive; a max not above min gives min, as in Unity.
        public static int Range(int min, int max) => max <= min ? min : s_random.Next(min, max);

        // max inclusive.
        public static float Range(float min, float max) => min + value * (max - min);
    }
}
