// Stand-in for UnityEngine (Unity 4.6 API): seedable random numbers.
namespace UnityEngine
{
    public static class Random
    {
        const int Steps = 1 << 24;
        static int s_Seed;
        static System.Random s_Rng = new System.Random(0);

        // Deterministic: the generator restarts whenever seed is set (initially seed 0).
        public static int seed
        {
            get { return s_Seed; }
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        // In [0, 1).
        public static float value { get { return s_Rng.Next(Steps) / (float)Steps; } }

        // Inclusive of both ends.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (s_Rng.Next(Steps + 1) / (float)Steps);
        }

        // Max is exclusive; min == max gives min; min > max gives a value in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max) return s_Rng.Next(min, max);
            if (min > max) return (int)(min - s_Rng.NextInt64((long)min - max));
            return min;
        }
    }
}
