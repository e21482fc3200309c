// Stand-in for UnityEngine.Mathf (Unity engine): float maths helpers with Unity's semantics.
using System;
using System.Globalization;

namespace UnityEngine {
    public static class Mathf {
        internal static string Format(float value, string format) {
            string text = value.ToString(format, CultureInfo.InvariantCulture);
            return text.StartsWith("-") && float.Parse(text, CultureInfo.InvariantCulture) == 0 ? text.Substring(1) : text;
        }

        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Floor(float f) => (float)Math.Floor(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);

        public static float LerpAngle(float a, float b, float t) {
            float delta = Repeat(b - a, 360f);
            if (delta > 180f) {
                delta -= 360f;
            }
            return a + delta * Clamp01(t);
        }
    }
}
