// Stand-in of UnityEngine's Random (engine stand-in, see README).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        // Upper bound exclusive; returns min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return s_Rng.Next(min, max);
        }

        // Both bounds inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // A float in [0,1], both ends inclusive.
        public static float value
        {
            get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); }
        }

        // A uniformly distributed rotation.
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Rng.NextDouble(), u2 = s_Rng.NextDouble(), u3 = s_Rng.NextDouble();
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return new Quaternion(
                    (float)(a * Math.Sin(2.0 * Math.PI * u2)),
                    (float)(a * Math.Cos(2.0 * Math.PI * u2)),
                    (float)(b * Math.Sin(2.0 * Math.PI * u3)),
                    (float)(b * Math.Cos(2.0 * Math.PI * u3)));
            }
        }
    }
}
