// Stand-in of UnityEngine's Quaternion (engine stand-in, see README).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Euler angles in degrees, each in [0,360): a rotation about Z, then X, then Y.
        public Vector3 eulerAngles
        {
            get
            {
                // Rows of the rotation matrix, in double for precision near gimbal lock.
                double qx = x, qy = y, qz = z, qw = w;
                double n = qx * qx + qy * qy + qz * qz + qw * qw;
                if (n < 1e-12) return Vector3.zero;
                double s = 2.0 / n;
                double m00 = 1.0 - s * (qy * qy + qz * qz), m01 = s * (qx * qy - qz * qw), m02 = s * (qx * qz + qy * qw);
                double m10 = s * (qx * qy + qz * qw), m11 = 1.0 - s * (qx * qx + qz * qz), m12 = s * (qy * qz - qx * qw);
                double m22 = 1.0 - s * (qx * qx + qy * qy);
                double ex, ey, ez;
                double sx = -m12;
                double cx = Math.Sqrt(m10 * m10 + m11 * m11);
                ex = Math.Atan2(sx, cx);
                if (cx > 1e-6)
                {
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    // Gimbal lock: X is +-90 degrees; put the whole turn on Y.
                    ey = sx > 0.0 ? Math.Atan2(m01, m00) : Math.Atan2(-m01, m00);
                    ez = 0.0;
                }
                return new Vector3(Wrap360((float)(ex * 180.0 / Math.PI)), Wrap360((float)(ey * 180.0 / Math.PI)), Wrap360((float)(ez * 180.0 / Math.PI)));
            }
            set { this = Euler(value); }
        }

        private static float Wrap360(float a)
        {
            a = a % 360f;
            if (a < 0f) a += 360f;
            if (a >= 360f) a -= 360f;
            return a;
        }

        // Rows of the 3x3 rotation matrix of this (unit) quaternion.
        internal void ToMatrix(out float m00, out float m01, out float m02,
                               out float m10, out float m11, out float m12,
                               out float m20, out float m21, out float m22)
        {
            float xx = x * x, yy = y * y, zz = z * z;
            float xy = x * y, xz = x * z, yz = y * z;
            float xw = x * w, yw = y * w, zw = z * w;
            m00 = 1f - 2f * (yy + zz); m01 = 2f * (xy - zw); m02 = 2f * (xz + yw);
            m10 = 2f * (xy + zw); m11 = 1f - 2f * (xx + zz); m12 = 2f * (yz - xw);
            m20 = 2f * (xz - yw); m21 = 2f * (yz + xw); m22 = 1f - 2f * (xx + yy);
        }

        // Quaternion of the rotation matrix whose rows are given.
        internal static Quaternion FromMatrix(float m00, float m01, float m02,
                                              float m10, float m11, float m12,
                                              float m20, float m21, float m22)
        {
            Quaternion q;
            float trace = m00 + m11 + m22;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return Normalize(q);
        }

        internal static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(Dot(q, q));
            if (m < 1e-12f) return identity;
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            float hx = x * Mathf.Deg2Rad * 0.5f, hy = y * Mathf.Deg2Rad * 0.5f, hz = z * Mathf.Deg2Rad * 0.5f;
            Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
            Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
            Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n.sqrMagnitude < 1e-12f) return identity;
            float h = angle * Mathf.Deg2Rad * 0.5f;
            float s = (float)Math.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = Dot(q, q);
            if (n < 1e-12f) return identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        // Angle in degrees between two rotations.
        public static float Angle(Quaternion a, Quaternion b)
        {
            float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
            return d > 0.999999f ? 0f : (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
        }

        public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            // A zero forward vector gives identity silently here; Unity also returns identity but
            // logs that the look rotation viewing vector is zero.
            if (f.sqrMagnitude < 1e-12f) return identity;
            Vector3 r = Vector3.Cross(upwards, f);
            if (r.sqrMagnitude < 1e-12f)
                return FromToRotation(Vector3.forward, f);
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            // Columns are the rotated right, up and forward axes.
            return FromMatrix(r.x, u.x, f.x,
                              r.y, u.y, f.y,
                              r.z, u.z, f.z);
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            // In double: near-opposite directions need the precision.
            double ax = fromDirection.x, ay = fromDirection.y, az = fromDirection.z;
            double bx = toDirection.x, by = toDirection.y, bz = toDirection.z;
            double la = Math.Sqrt(ax * ax + ay * ay + az * az), lb = Math.Sqrt(bx * bx + by * by + bz * bz);
            if (la < 1e-6 || lb < 1e-6) return identity;
            ax /= la; ay /= la; az /= la;
            bx /= lb; by /= lb; bz /= lb;
            double d = ax * bx + ay * by + az * bz;
            if (d < -1.0 + 1e-12)
            {
                Vector3 a = new Vector3((float)ax, (float)ay, (float)az);
                Vector3 axis = Vector3.Cross(Vector3.right, a);
                if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
                return AngleAxis(180f, axis);
            }
            double cx = ay * bz - az * by, cy = az * bx - ax * bz, cz = ax * by - ay * bx, cw = 1.0 + d;
            double n = Math.Sqrt(cx * cx + cy * cy + cz * cz + cw * cw);
            return new Quaternion((float)(cx / n), (float)(cy / n), (float)(cz / n), (float)(cw / n));
        }


        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float d = Dot(a, b);
            if (d < 0f)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                d = -d;
            }
            float wa, wb;
            if (d > 0.9995f)
            {
                wa = 1f - t;
                wb = t;
            }
            else
            {
                float theta = (float)Math.Acos(d);
                float sin = (float)Math.Sin(theta);
                wa = (float)Math.Sin((1f - t) * theta) / sin;
                wb = (float)Math.Sin(t * theta) / sin;
            }
            return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v' = v + w t + q.xyz x t, with t = 2 (q.xyz x v)
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

        public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
        public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }
    }
}
