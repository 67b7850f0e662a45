// Stand-in for Unity's Random: ranges and values drawn from one shared System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        public static float value => (float)rng.NextDouble();

        public static int Range(int min, int max)
        {
            return min < max ? rng.Next(min, max) : min - rng.Next(min - max);
        }

        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
