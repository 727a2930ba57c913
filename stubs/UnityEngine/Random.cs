// Stand-in of the Unity engine: random numbers from one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        // In [0, 1], both ends included.
        public static float value
        {
            get { return s_random.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
        }

        // In [pMin, pMax], both ends included.
        public static float Range(float pMin, float pMax)
        {
            if (pMin == pMax)
            {
                return pMin;
            }
            float t = value;
            if (t >= 1f)
            {
                return pMax;
            }
            return pMin + (pMax - pMin) * t;
        }

        // In [pMin, pMax); pMin when pMax <= pMin.
        public static int Range(int pMin, int pMax)
        {
            if (pMax <= pMin)
            {
                return pMin;
            }
            return s_random.Next(pMin, pMax);
        }

        // Uniform inside the unit ball (rejection sampling).
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(
                        (float)(s_random.NextDouble() * 2.0 - 1.0),
                        (float)(s_random.NextDouble() * 2.0 - 1.0),
                        (float)(s_random.NextDouble() * 2.0 - 1.0));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }
    }
}
