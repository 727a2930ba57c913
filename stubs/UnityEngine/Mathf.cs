// Stand-in of the Unity engine: float math helpers.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Epsilon = float.Epsilon;
        public const float Infinity = float.PositiveInfinity;

        public static float Min(float pA, float pB) { return pA < pB ? pA : pB; }
        public static int Min(int pA, int pB) { return pA < pB ? pA : pB; }
        public static float Max(float pA, float pB) { return pA > pB ? pA : pB; }
        public static int Max(int pA, int pB) { return pA > pB ? pA : pB; }

        // 0 when empty, as Unity.
        public static float Min(params float[] pValues)
        {
            if (pValues == null || pValues.Length == 0)
            {
                return 0f;
            }
            float m = pValues[0];
            for (int i = 1; i < pValues.Length; i++)
            {
                if (pValues[i] < m)
                {
                    m = pValues[i];
                }
            }
            return m;
        }

        // 0 when empty, as Unity.
        public static float Max(params float[] pValues)
        {
            if (pValues == null || pValues.Length == 0)
            {
                return 0f;
            }
            float m = pValues[0];
            for (int i = 1; i < pValues.Length; i++)
            {
                if (pValues[i] > m)
                {
                    m = pValues[i];
                }
            }
            return m;
        }

        public static float Abs(float pF) { return Math.Abs(pF); }
        public static int Abs(int pValue) { return Math.Abs(pValue); }

        // 1 for zero and positives, -1 otherwise.
        public static float Sign(float pF) { return pF >= 0f ? 1f : -1f; }

        public static float Pow(float pF, float pP) { return (float)Math.Pow(pF, pP); }
        public static float Sqrt(float pF) { return (float)Math.Sqrt(pF); }
        public static float Sin(float pF) { return (float)Math.Sin(pF); }
        public static float Cos(float pF) { return (float)Math.Cos(pF); }
        public static float Tan(float pF) { return (float)Math.Tan(pF); }
        public static float Acos(float pF) { return (float)Math.Acos(pF); }
        public static float Asin(float pF) { return (float)Math.Asin(pF); }
        public static float Atan2(float pY, float pX) { return (float)Math.Atan2(pY, pX); }
        public static float Floor(float pF) { return (float)Math.Floor(pF); }
        public static float Ceil(float pF) { return (float)Math.Ceiling(pF); }

        // Halves round to even, as System.Math.Round.
        public static float Round(float pF) { return (float)Math.Round(pF); }
        public static int FloorToInt(float pF) { return (int)Math.Floor(pF); }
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

        public static int Clamp(int pValue, int pMin, int pMax)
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

        // t clamped to [0, 1].
        public static float Lerp(float pA, float pB, float pT)
        {
            return pA + (pB - pA) * Clamp01(pT);
        }

        // Equal within a relative tolerance, as Unity.
        public static bool Approximately(float pA, float pB)
        {
            return Math.Abs(pB - pA) < Math.Max(1e-6f * Math.Max(Math.Abs(pA), Math.Abs(pB)), Epsilon * 8f);
        }

        // Wraps pT into [0, pLength].
        public static float Repeat(float pT, float pLength)
        {
            return Clamp(pT - Floor(pT / pLength) * pLength, 0f, pLength);
        }
    }
}
