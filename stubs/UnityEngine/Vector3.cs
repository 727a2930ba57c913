// Stand-in of the Unity engine: 3D vectors.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

        // 0 = x, 1 = y, 2 = z.
        public float this[int pIndex]
        {
            get
            {
                switch (pIndex)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
            set
            {
                switch (pIndex)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        // Zero vector when too short to normalize.
        public Vector3 normalized
        {
            get
            {
                float len = magnitude;
                if (len > 1e-5f)
                {
                    return this / len;
                }
                return zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static float Dot(Vector3 pA, Vector3 pB)
        {
            return pA.x * pB.x + pA.y * pB.y + pA.z * pB.z;
        }

        public static Vector3 Cross(Vector3 pA, Vector3 pB)
        {
            return new Vector3(
                pA.y * pB.z - pA.z * pB.y,
                pA.z * pB.x - pA.x * pB.z,
                pA.x * pB.y - pA.y * pB.x);
        }

        // Componentwise product.
        public static Vector3 Scale(Vector3 pA, Vector3 pB)
        {
            return new Vector3(pA.x * pB.x, pA.y * pB.y, pA.z * pB.z);
        }

        public static float Distance(Vector3 pA, Vector3 pB)
        {
            return (pA - pB).magnitude;
        }

        public static Vector3 operator +(Vector3 pA, Vector3 pB)
        {
            return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z);
        }

        public static Vector3 operator -(Vector3 pA, Vector3 pB)
        {
            return new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z);
        }

        public static Vector3 operator -(Vector3 pA)
        {
            return new Vector3(-pA.x, -pA.y, -pA.z);
        }

        public static Vector3 operator *(Vector3 pA, float pD)
        {
            return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD);
        }

        public static Vector3 operator *(float pD, Vector3 pA)
        {
            return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD);
        }

        public static Vector3 operator /(Vector3 pA, float pD)
        {
            return new Vector3(pA.x / pD, pA.y / pD, pA.z / pD);
        }

        // Approximate equality, as Unity.
        public static bool operator ==(Vector3 pA, Vector3 pB)
        {
            return (pA - pB).sqrMagnitude < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 pA, Vector3 pB)
        {
            return !(pA == pB);
        }

        // Exact equality.
        public override bool Equals(object pOther)
        {
            if (!(pOther is Vector3))
            {
                return false;
            }
            Vector3 v = (Vector3)pOther;
            return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }
}
