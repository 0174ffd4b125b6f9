// Stand-in for Unity's Mathf and Random. Random draws from one shared System.Random that InitState reseeds.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random
    {
        private const int Steps = 1 << 24;
        private static System.Random source = new System.Random();

        public static void InitState(int seed)
        {
            // Seeding System.Random means a given seed gives a different sequence than the same
            // seed gives in Unity.
            source = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value => source.Next(Steps + 1) / (float)Steps;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
    }
}
