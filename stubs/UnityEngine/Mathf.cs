// Stand-in for UnityEngine's Mathf and Random (Unity is not here): plain math; Random is a seeded
// System.Random (seed 12345 by default) so runs are repeatable.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Mathf wraps System.Math with float casts. Random draws from one shared System.Random, so
    /// InitState replaces the generator and restarts its sequence, and Range and onUnitSphere both
    /// draw through value.
    /// </summary>
    public struct Mathf
    {
        public const float PI = 3.14159274f;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = 0.0174532924f;
        public const float Rad2Deg = 57.29578f;
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }

        public static float Max(float a, float b) { return a > b ? a : b; }

        // Rounding: RoundToInt rounds halves to even, as Unity's does.
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        // 1 for zero and positive numbers, -1 for negative ones.
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        public static float Clamp01(float value)
        {
            if (value < 0f) return 0f;
            if (value > 1f) return 1f;
            return value;
        }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta) return target;
            return current + Sign(target - current) * maxDelta;
        }
    }

    // Deterministic: a System.Random seeded with 12345 until the game sets a seed.
    public sealed class Random
    {
        const int DefaultSeed = 12345;
        static int s_Seed = DefaultSeed;
        static System.Random s_Rng = new System.Random(DefaultSeed);

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return s_Rng.Next(0, 16777217) / 16777216f; }
        }

        // min..max, both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min..max-1; min when they are equal; max+1..min when max < min.
        public static int Range(int min, int max)
        {
            if (min < max) return s_Rng.Next(min, max);
            if (min > max) return s_Rng.Next(max, min) + 1;
            return min;
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = v.sqrMagnitude;
                    if (sqr <= 1f && sqr > 1E-6f) return v / (float)Math.Sqrt(sqr);
                }
            }
        }
    }
}
