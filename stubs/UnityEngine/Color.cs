// Stand-in of the Unity engine: RGBA colors with float components.
using System.Globalization;

namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1f;
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

        // t clamped to [0, 1].
        public static Color Lerp(Color pA, Color pB, float pT)
        {
            pT = Mathf.Clamp01(pT);
            return new Color(
                pA.r + (pB.r - pA.r) * pT,
                pA.g + (pB.g - pA.g) * pT,
                pA.b + (pB.b - pA.b) * pT,
                pA.a + (pB.a - pA.a) * pT);
        }

        // Exact componentwise equality.
        public static bool operator ==(Color pA, Color pB)
        {
            return pA.r == pB.r && pA.g == pB.g && pA.b == pB.b && pA.a == pB.a;
        }

        public static bool operator !=(Color pA, Color pB)
        {
            return !(pA == pB);
        }

        public override bool Equals(object pOther)
        {
            if (!(pOther is Color))
            {
                return false;
            }
            Color c = (Color)pOther;
            return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
        }

        public override int GetHashCode()
        {
            return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
