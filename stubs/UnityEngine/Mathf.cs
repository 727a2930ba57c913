// Stand-in of the Unity engine: float math helpers.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Min(float pA, float pB) { return pA < pB ? pA : pB; }
        public static float Max(float pA, float pB) { return pA > pB ? pA : pB; }

        public static float Abs(float pF) { return Math.Abs(pF); }

        // 1 for zero and positives, -1 otherwise.
        public static float Sign(float pF) { return pF >= 0f ? 1f : -1f; }

        public static float Pow(float pF, float pP) { return (float)Math.Pow(pF, pP); }

        // Halves round to even, as System.Math.Round.
        public static int RoundToInt(float pF) { return (int)Math.Round(pF); }

        public static float Clamp(float pValue, float pMin, float pMax)
        {
            if (pValue < pMin)
            {
                return pMin;
            }
            if (pValue > pMax)
            {
                return pMax;
            }
            return pValue;
        }

        public static float Clamp01(float pValue)
        {
            return Clamp(pValue, 0f, 1f);
        }
    }
}
