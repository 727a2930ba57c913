// Stand-in of the Unity engine: 4x4 transformation matrices (fields named mRowCol).
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        // Translation * rotation * scale.
        public static Matrix4x4 TRS(Vector3 pPos, Quaternion pQ, Vector3 pS)
        {
            float x = pQ.x, y = pQ.y, z = pQ.z, w = pQ.w;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (1f - 2f * (y * y + z * z)) * pS.x;
            m.m01 = 2f * (x * y - w * z) * pS.y;
            m.m02 = 2f * (x * z + w * y) * pS.z;
            m.m03 = pPos.x;
            m.m10 = 2f * (x * y + w * z) * pS.x;
            m.m11 = (1f - 2f * (x * x + z * z)) * pS.y;
            m.m12 = 2f * (y * z - w * x) * pS.z;
            m.m13 = pPos.y;
            m.m20 = 2f * (x * z - w * y) * pS.x;
            m.m21 = 2f * (y * z + w * x) * pS.y;
            m.m22 = (1f - 2f * (x * x + y * y)) * pS.z;
            m.m23 = pPos.z;
            m.m33 = 1f;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 pA, Matrix4x4 pB)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += pA.Get(i, k) * pB.Get(k, j);
                    }
                    r.Set(i, j, sum);
                }
            }
            return r;
        }

        // Full transform with perspective divide.
        public Vector3 MultiplyPoint(Vector3 pPoint)
        {
            float px = m00 * pPoint.x + m01 * pPoint.y + m02 * pPoint.z + m03;
            float py = m10 * pPoint.x + m11 * pPoint.y + m12 * pPoint.z + m13;
            float pz = m20 * pPoint.x + m21 * pPoint.y + m22 * pPoint.z + m23;
            float pw = m30 * pPoint.x + m31 * pPoint.y + m32 * pPoint.z + m33;
            float inv = 1f / pw;
            return new Vector3(px * inv, py * inv, pz * inv);
        }

        // --- helpers ---

        private float Get(int pRow, int pCol)
        {
            switch (pRow * 4 + pCol)
            {
                case 0: return m00;
                case 1: return m01;
                case 2: return m02;
                case 3: return m03;
                case 4: return m10;
                case 5: return m11;
                case 6: return m12;
                case 7: return m13;
                case 8: return m20;
                case 9: return m21;
                case 10: return m22;
                case 11: return m23;
                case 12: return m30;
                case 13: return m31;
                case 14: return m32;
                case 15: return m33;
                default: throw new IndexOutOfRangeException("Invalid matrix index!");
            }
        }

        private void Set(int pRow, int pCol, float pValue)
        {
            switch (pRow * 4 + pCol)
            {
                case 0: m00 = pValue; break;
                case 1: m01 = pValue; break;
                case 2: m02 = pValue; break;
                case 3: m03 = pValue; break;
                case 4: m10 = pValue; break;
                case 5: m11 = pValue; break;
                case 6: m12 = pValue; break;
                case 7: m13 = pValue; break;
                case 8: m20 = pValue; break;
                case 9: m21 = pValue; break;
                case 10: m22 = pValue; break;
                case 11: m23 = pValue; break;
                case 12: m30 = pValue; break;
                case 13: m31 = pValue; break;
                case 14: m32 = pValue; break;
                case 15: m33 = pValue; break;
                default: throw new IndexOutOfRangeException("Invalid matrix index!");
            }
        }
    }
}
