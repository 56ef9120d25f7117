/*
 * Float wrappers over System.Math plus Clamp and Lerp, so logic code needs no engine; double
 * results are cast back to float.
 */
using System;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 逻辑层数学函数，用法同 Unity 的 Mathf
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// t 限制在 0 到 1
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            // t is clamped first, so Lerp(10, 20, 1.5) returns 20 and Lerp(10, 20, -1) returns 10,
            // with no extrapolation.
            return a + (b - a) * Clamp(t, 0f, 1f);
        }
    }
}
