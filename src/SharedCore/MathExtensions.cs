using System;

namespace SharedCore
{
    public static class MathExtensions
    {
        /// <summary>
        /// From a to b by t, with t held to [0, 1].
        /// </summary>
        public static float Mix(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>
        /// Like Mix, eased in: t is raised to the power strength first (1 is linear).
        /// </summary>
        public static float MixIn(float a, float b, float t, float strength)
        {
            return Mix(a, b, (float)Math.Pow(Clamp01(t), strength));
        }

        public static double Max(double a, double b)
        {
            return Math.Max(a, b);
        }

        /// <summary>
        /// The price ending in .99 of the same whole amount: 9.98 gives 9.99.
        /// </summary>
        public static decimal RoundTo99(this decimal value)
        {
            return Math.Floor(value) + 0.99m;
        }

        private static float Clamp01(float t)
        {
            return t < 0f ? 0f : t > 1f ? 1f : t;
        }
    }
}
