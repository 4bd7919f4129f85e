// Stand-in of UnityEngine's Matrix4x4 (engine stand-in, see README).
using System;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    // mRC is the element at row R, column C. Points are column vectors: p' = M * p.
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 zero { get { return new Matrix4x4(); } }

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f;
                return m;
            }
        }

        public float this[int row, int column]
        {
            get { return this[row + column * 4]; }
            set { this[row + column * 4] = value; }
        }

        // Column-major index: row + column * 4.
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        // Translation * Rotation * Scale.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float r00, r01, r02, r10, r11, r12, r20, r21, r22;
            q.ToMatrix(out r00, out r01, out r02, out r10, out r11, out r12, out r20, out r21, out r22);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = r00 * s.x; m.m01 = r01 * s.y; m.m02 = r02 * s.z; m.m03 = pos.x;
            m.m10 = r10 * s.x; m.m11 = r11 * s.y; m.m12 = r12 * s.z; m.m13 = pos.y;
            m.m20 = r20 * s.x; m.m21 = r21 * s.y; m.m22 = r22 * s.z; m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        // The inverse; the zero matrix when this one is singular.
        public Matrix4x4 inverse
        {
            get
            {
                double[,] a = new double[4, 8];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
                    a[r, 4 + r] = 1.0;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int r = col + 1; r < 4; r++)
                        if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
                    if (Math.Abs(a[pivot, col]) < 1e-12) return zero;
                    if (pivot != col)
                        for (int c = 0; c < 8; c++) { double t = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = t; }
                    double p = a[col, col];
                    for (int c = 0; c < 8; c++) a[col, c] /= p;
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == col) continue;
                        double f = a[r, col];
                        if (f == 0.0) continue;
                        for (int c = 0; c < 8; c++) a[r, c] -= f * a[col, c];
                    }
                }
                Matrix4x4 m = new Matrix4x4();
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++) m[r, c] = (float)a[r, 4 + c];
                return m;
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
            return m;
        }

        // Full projective transform of a point (divides by w).
        public Vector3 MultiplyPoint(Vector3 p)
        {
            float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            w = 1f / w;
            return new Vector3(x * w, y * w, z * w);
        }

        // Affine transform of a point (ignores the bottom row).
        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        // Transforms a direction (no translation).
        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(
                m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int r = 0; r < 4; r++)
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
            return sb.ToString();
        }
    }
}
