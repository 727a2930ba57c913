// Stand-in of the Unity engine: rotations as unit quaternions.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        // Below this cos(pitch) the Euler decomposition is treated as gimbal locked.
        private const double s_gimbalEpsilon = 1e-4;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        // Degrees, each in [0, 360); rotation order Z, then X, then Y.
        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value); }
        }

        // Same as AngleAxis(pY, up) * AngleAxis(pX, right) * AngleAxis(pZ, forward).
        public static Quaternion Euler(float pX, float pY, float pZ)
        {
            double hx = pX * Math.PI / 360.0;
            double hy = pY * Math.PI / 360.0;
            double hz = pZ * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 pEuler)
        {
            return Euler(pEuler.x, pEuler.y, pEuler.z);
        }

        // Rotation of pAngle degrees about pAxis (normalized here).
        public static Quaternion AngleAxis(float pAngle, Vector3 pAxis)
        {
            double ax = pAxis.x, ay = pAxis.y, az = pAxis.z;
            double len = Math.Sqrt(ax * ax + ay * ay + az * az);
            if (len < 1e-12)
            {
                return identity;
            }
            double half = pAngle * Math.PI / 360.0;
            double s = Math.Sin(half) / len;
            return new Quaternion((float)(ax * s), (float)(ay * s), (float)(az * s), (float)Math.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 pForward)
        {
            return LookRotation(pForward, Vector3.up);
        }

        // +Z goes to pForward, +Y to pUpwards made orthogonal to it.
        public static Quaternion LookRotation(Vector3 pForward, Vector3 pUpwards)
        {
            double fx = pForward.x, fy = pForward.y, fz = pForward.z;
            double fLen = Math.Sqrt(fx * fx + fy * fy + fz * fz);
            // Unity logs that the look rotation viewing vector is zero before returning identity;
            // this stub returns identity without any log.
            if (fLen < 1e-12)
            {
                return identity;
            }
            fx /= fLen; fy /= fLen; fz /= fLen;

            // Right = Cross(up, forward) (left-handed frame).
            double ux = pUpwards.x, uy = pUpwards.y, uz = pUpwards.z;
            double rx, ry, rz;
            CrossD(ux, uy, uz, fx, fy, fz, out rx, out ry, out rz);
            double rLen = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            double uLen = Math.Sqrt(ux * ux + uy * uy + uz * uz);
            if (rLen <= 1e-6 * uLen || uLen < 1e-12)
            {
                // Up parallel to forward (or zero): use the world axis least aligned with forward.
                double ax = Math.Abs(fx), ay = Math.Abs(fy), az = Math.Abs(fz);
                ux = 0.0; uy = 0.0; uz = 0.0;
                if (ay <= ax && ay <= az)
                {
                    uy = 1.0;
                }
                else if (az <= ax)
                {
                    uz = 1.0;
                }
                else
                {
                    ux = 1.0;
                }
                CrossD(ux, uy, uz, fx, fy, fz, out rx, out ry, out rz);
                rLen = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            }
            rx /= rLen; ry /= rLen; rz /= rLen;
            CrossD(fx, fy, fz, rx, ry, rz, out ux, out uy, out uz);

            // Columns of the rotation matrix are right, up, forward.
            return FromMatrix(rx, ux, fx, ry, uy, fy, rz, uz, fz);
        }

        // Shortest arc taking the direction pFrom to the direction pTo.
        public static Quaternion FromToRotation(Vector3 pFrom, Vector3 pTo)
        {
            double ax = pFrom.x, ay = pFrom.y, az = pFrom.z;
            double bx = pTo.x, by = pTo.y, bz = pTo.z;
            double aLen = Math.Sqrt(ax * ax + ay * ay + az * az);
            double bLen = Math.Sqrt(bx * bx + by * by + bz * bz);
            if (aLen < 1e-12 || bLen < 1e-12)
            {
                return identity;
            }
            ax /= aLen; ay /= aLen; az /= aLen;
            bx /= bLen; by /= bLen; bz /= bLen;
            double d = ax * bx + ay * by + az * bz;
            if (d < -1.0 + 1e-9)
            {
                // Opposite: half turn about any axis perpendicular to pFrom.
                double px, py, pz;
                if (Math.Abs(ax) < 0.9)
                {
                    CrossD(ax, ay, az, 1.0, 0.0, 0.0, out px, out py, out pz);
                }
                else
                {
                    CrossD(ax, ay, az, 0.0, 1.0, 0.0, out px, out py, out pz);
                }
                double pLen = Math.Sqrt(px * px + py * py + pz * pz);
                return new Quaternion((float)(px / pLen), (float)(py / pLen), (float)(pz / pLen), 0f);
            }
            double cx, cy, cz;
            CrossD(ax, ay, az, bx, by, bz, out cx, out cy, out cz);
            double qw = 1.0 + d;
            double n = Math.Sqrt(cx * cx + cy * cy + cz * cz + qw * qw);
            return new Quaternion((float)(cx / n), (float)(cy / n), (float)(cz / n), (float)(qw / n));
        }

        // Conjugate over squared norm.
        public static Quaternion Inverse(Quaternion pRotation)
        {
            float n = Dot(pRotation, pRotation);
            if (n < 1e-20f)
            {
                return identity;
            }
            return new Quaternion(-pRotation.x / n, -pRotation.y / n, -pRotation.z / n, pRotation.w / n);
        }

        // Normalized component lerp along the shorter path, t clamped to [0, 1].
        public static Quaternion Lerp(Quaternion pA, Quaternion pB, float pT)
        {
            pT = Mathf.Clamp01(pT);
            if (Dot(pA, pB) < 0f)
            {
                pB = new Quaternion(-pB.x, -pB.y, -pB.z, -pB.w);
            }
            Quaternion q = new Quaternion(
                pA.x + (pB.x - pA.x) * pT,
                pA.y + (pB.y - pA.y) * pT,
                pA.z + (pB.z - pA.z) * pT,
                pA.w + (pB.w - pA.w) * pT);
            return Normalized(q);
        }

        public static float Dot(Quaternion pA, Quaternion pB)
        {
            return pA.x * pB.x + pA.y * pB.y + pA.z * pB.z + pA.w * pB.w;
        }

        // Angle in degrees of the rotation between pA and pB.
        public static float Angle(Quaternion pA, Quaternion pB)
        {
            float d = Dot(pA, pB);
            if (d > 1f - 1e-6f)
            {
                return 0f;
            }
            return (float)(Math.Acos(Math.Min(Math.Abs(d), 1.0)) * 2.0 * 180.0 / Math.PI);
        }

        // Hamilton product: (a * b) * v == a * (b * v).
        public static Quaternion operator *(Quaternion pA, Quaternion pB)
        {
            return new Quaternion(
                pA.w * pB.x + pA.x * pB.w + pA.y * pB.z - pA.z * pB.y,
                pA.w * pB.y - pA.x * pB.z + pA.y * pB.w + pA.z * pB.x,
                pA.w * pB.z + pA.x * pB.y - pA.y * pB.x + pA.z * pB.w,
                pA.w * pB.w - pA.x * pB.x - pA.y * pB.y - pA.z * pB.z);
        }

        // Rotates pV (q assumed unit): v + w*t + cross(q.xyz, t), t = 2*cross(q.xyz, v).
        public static Vector3 operator *(Quaternion pQ, Vector3 pV)
        {
            float tx = 2f * (pQ.y * pV.z - pQ.z * pV.y);
            float ty = 2f * (pQ.z * pV.x - pQ.x * pV.z);
            float tz = 2f * (pQ.x * pV.y - pQ.y * pV.x);
            return new Vector3(
                pV.x + pQ.w * tx + (pQ.y * tz - pQ.z * ty),
                pV.y + pQ.w * ty + (pQ.z * tx - pQ.x * tz),
                pV.z + pQ.w * tz + (pQ.x * ty - pQ.y * tx));
        }

        // Approximate equality, as Unity.
        public static bool operator ==(Quaternion pA, Quaternion pB)
        {
            return Dot(pA, pB) > 1f - 1e-6f;
        }

        public static bool operator !=(Quaternion pA, Quaternion pB)
        {
            return !(pA == pB);
        }

        // Exact equality.
        public override bool Equals(object pOther)
        {
            if (!(pOther is Quaternion))
            {
                return false;
            }
            Quaternion q = (Quaternion)pOther;
            return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }

        // --- helpers ---

        private static void CrossD(double pAx, double pAy, double pAz, double pBx, double pBy, double pBz,
            out double pX, out double pY, out double pZ)
        {
            pX = pAy * pBz - pAz * pBy;
            pY = pAz * pBx - pAx * pBz;
            pZ = pAx * pBy - pAy * pBx;
        }

        private static Quaternion Normalized(Quaternion pQ)
        {
            double n = Math.Sqrt((double)pQ.x * pQ.x + (double)pQ.y * pQ.y + (double)pQ.z * pQ.z + (double)pQ.w * pQ.w);
            if (n < 1e-20)
            {
                return identity;
            }
            return new Quaternion((float)(pQ.x / n), (float)(pQ.y / n), (float)(pQ.z / n), (float)(pQ.w / n));
        }

        // Quaternion of a rotation matrix given as mRowCol.
        private static Quaternion FromMatrix(double pM00, double pM01, double pM02,
            double pM10, double pM11, double pM12,
            double pM20, double pM21, double pM22)
        {
            double trace = pM00 + pM11 + pM22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (pM21 - pM12) / s;
                qy = (pM02 - pM20) / s;
                qz = (pM10 - pM01) / s;
            }
            else if (pM00 > pM11 && pM00 > pM22)
            {
                double s = Math.Sqrt(1.0 + pM00 - pM11 - pM22) * 2.0;
                qw = (pM21 - pM12) / s;
                qx = 0.25 * s;
                qy = (pM01 + pM10) / s;
                qz = (pM02 + pM20) / s;
            }
            else if (pM11 > pM22)
            {
                double s = Math.Sqrt(1.0 + pM11 - pM00 - pM22) * 2.0;
                qw = (pM02 - pM20) / s;
                qx = (pM01 + pM10) / s;
                qy = 0.25 * s;
                qz = (pM12 + pM21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + pM22 - pM00 - pM11) * 2.0;
                qw = (pM10 - pM01) / s;
                qx = (pM02 + pM20) / s;
                qy = (pM12 + pM21) / s;
                qz = 0.25 * s;
            }
            double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
        }

        // Euler angles (degrees, [0, 360)) of R = Ry * Rx * Rz.
        private static Vector3 ToEuler(Quaternion pQ)
        {
            double qx = pQ.x, qy = pQ.y, qz = pQ.z, qw = pQ.w;
            double n = qx * qx + qy * qy + qz * qz + qw * qw;
            if (n < 1e-20)
            {
                return Vector3.zero;
            }
            double s = 2.0 / n;
            double m00 = 1.0 - s * (qy * qy + qz * qz);
            double m01 = s * (qx * qy - qw * qz);
            double m02 = s * (qx * qz + qw * qy);
            double m10 = s * (qx * qy + qw * qz);
            double m11 = 1.0 - s * (qx * qx + qz * qz);
            double m12 = s * (qy * qz - qw * qx);
            double m20 = s * (qx * qz - qw * qy);
            double m22 = 1.0 - s * (qx * qx + qy * qy);

            // m12 = -sin(ex), m10 = cos(ex) sin(ez), m11 = cos(ex) cos(ez).
            double cosX = Math.Sqrt(m10 * m10 + m11 * m11);
            double ex = Math.Atan2(-m12, cosX);
            double ey, ez;
            if (cosX > s_gimbalEpsilon)
            {
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            else
            {
                // Gimbal lock: put all the yaw/roll into Y, none into Z.
                ez = 0.0;
                ey = Math.Atan2(-m20, m00);
            }
            return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
        }

        // Radians to degrees in [0, 360).
        private static float WrapDegrees(double pRadians)
        {
            double deg = pRadians * 180.0 / Math.PI;
            deg %= 360.0;
            if (deg < 0.0)
            {
                deg += 360.0;
            }
            float f = (float)deg;
            if (f >= 360f || f == 0f)
            {
                // Also turns -0 into 0.
                f = 0f;
            }
            return f;
        }
    }
}
