// Stand-in for the Unity engine: Mathf helpers and Random.
using M = System.MathF;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = M.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) => M.Abs(f);
        public static int Abs(int v) => System.Math.Abs(v);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Sin(float f) => M.Sin(f);
        public static float Cos(float f) => M.Cos(f);
        public static float Tan(float f) => M.Tan(f);
        public static float Atan2(float y, float x) => M.Atan2(y, x);
        public static float Sqrt(float f) => M.Sqrt(f);
        public static float Pow(float f, float p) => M.Pow(f, p);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static int FloorToInt(float f) => (int)M.Floor(f);
        public static int CeilToInt(float f) => (int)M.Ceiling(f);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
        public static float Repeat(float t, float length) => Clamp(t - M.Floor(t / length) * length, 0f, length);
        public static float DeltaAngle(float current, float target) { float d = Repeat(target - current, 360f); return d > 180f ? d - 360f : d; }
        public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
    }

    // Draws from System.Random, seeded differently at each start; InitState gives a fixed sequence.
    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>
        /// A seed gives a repeatable sequence, but the numbers come from System.Random, so they
        /// differ from the ones Unity's generator gives for that seed.
        /// </summary>
        public static void InitState(int seed) => generator = new System.Random(seed);
        // Both ends inclusive.
        public static float Range(float min, float max) => min + (max - min) * (generator.Next(16777217) / 16777216f);
        // The upper end excluded; min when both are equal.
        public static int Range(int min, int max) => min <= max ? generator.Next(min, max) : generator.Next(max + 1, min + 1);
    }
}
