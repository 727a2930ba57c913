// Stand-in of the Unity engine: 2D vectors.
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 operator +(Vector2 pA, Vector2 pB)
        {
            return new Vector2(pA.x + pB.x, pA.y + pB.y);
        }

        public static Vector2 operator -(Vector2 pA, Vector2 pB)
        {
            return new Vector2(pA.x - pB.x, pA.y - pB.y);
        }

        public static Vector2 operator *(Vector2 pV, float pD)
        {
            return new Vector2(pV.x * pD, pV.y * pD);
        }

        // Drops z.
        public static implicit operator Vector2(Vector3 pV)
        {
            return new Vector2(pV.x, pV.y);
        }

        // z = 0.
        public static implicit operator Vector3(Vector2 pV)
        {
            return new Vector3(pV.x, pV.y, 0f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }
}
