// Stand-in for UnityEngine's Random (Unity engine, not available here): seeded random numbers on System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random();

        public static void InitState(int seed)
        {
            s_rng = new System.Random(seed);
        }

        // Float range: both ends may come out.
        public static float Range(float min, float max)
        {
            return min + (float)(s_rng.NextDouble() * (max - min));
        }

        // Int range: max is left out; an empty range gives min.
        public static int Range(int min, int max)
        {
            return max > min ? s_rng.Next(min, max) : min;
        }
    }
}
