// Replacement of UEx.Vector3X, MathX and RotationHelper (UEx helper library, see README): vector,
// scalar and rotation helpers.
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UEx
{
    public static class Vector3X
    {
        /// <summary>Signed angle in degrees that turns from into to about axis (both seen in the plane across axis).</summary>
        public static float AngleAroundAxis(Vector3 from, Vector3 to, Vector3 axis)
        {
            axis = axis.normalized;
            from -= axis * Vector3.Dot(from, axis);
            to -= axis * Vector3.Dot(to, axis);
            if (from.sqrMagnitude < 1e-12f || to.sqrMagnitude < 1e-12f) return 0f;
            float angle = (float)Math.Acos(Mathf.Clamp(Vector3.Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
            return Vector3.Dot(axis, Vector3.Cross(from, to)) < 0f ? -angle : angle;
        }

        public static Vector3 FastNormalized(Vector3 v)
        {
            float sqr = v.sqrMagnitude;
            return sqr > 0f ? v * (1f / (float)Math.Sqrt(sqr)) : Vector3.zero;
        }

        public static float SqrDistance(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude; }

        /// <summary>A random unit vector whose dot product with forward is at least 1 - cone.</summary>
        public static Vector3 RandomDirection(float cone, Vector3 forward)
        {
            forward = FastNormalized(forward);
            if (forward == Vector3.zero) forward = Vector3.forward;
            float cos = Mathf.Max(-1f, 1f - Random.value * cone);
            float sin = Mathf.Sqrt(1f - cos * cos);
            float turn = Random.value * 2f * Mathf.PI;
            var side = Vector3.Cross(forward, Mathf.Abs(forward.y) < 0.99f ? Vector3.up : Vector3.right).normalized;
            var up = Vector3.Cross(side, forward);
            return forward * cos + (side * Mathf.Cos(turn) + up * Mathf.Sin(turn)) * sin;
        }

        public static bool IsNaN(Vector3 v) { return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z); }

        /// <summary>Squared distance from p to the segment a-b; nearWhich is 1 when a is nearest, 2 when b is, 0 between them.</summary>
        public static float SqrLineDistance(Vector3 a, Vector3 b, Vector3 p, ref int nearWhich)
        {
            var ab = b - a;
            float t = ab.sqrMagnitude > 0f ? Vector3.Dot(p - a, ab) / ab.sqrMagnitude : 0f;
            nearWhich = t <= 0f ? 1 : t >= 1f ? 2 : 0;
            return (a + ab * Mathf.Clamp01(t) - p).sqrMagnitude;
        }
    }

    public static class MathX
    {
        public static bool Approximately(float a, float b, float tolerance) { return Math.Abs(a - b) <= tolerance; }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
    }

    /// <summary>Rotations as Euler angles in radians, each within -pi..pi.</summary>
    public static class RotationHelper
    {
        public static Vector3 QuatToEul2(Quaternion q)
        {
            var e = q.eulerAngles * Mathf.Deg2Rad;
            return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
        }

        public static Quaternion EulToQuat2(Vector3 euler) { return Quaternion.Euler(euler * Mathf.Rad2Deg); }

        static float Wrap(float a) { return a > Mathf.PI ? a - 2f * Mathf.PI : a; }
    }
}
