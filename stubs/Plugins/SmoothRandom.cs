// Replacement of the SmoothRandom script (community helper, see README): smooth noise over time,
// -1..1, as a blend of a coarse and a fine layer of value noise.
using UnityEngine;

public static class SmoothRandom
{
    /// <summary>A value drifting smoothly with time; speed scales how fast.</summary>
    public static float Get(float speed) { return Fractal(Time.time * speed, 0.2f, 0.58f); }

    public static Vector3 GetVector3(float speed) { return GetVector3(speed, 15.73f, 63.94f, 0.2f, 0.58f); }

    /// <summary>offsetY and offsetZ place the y and z axes elsewhere in the noise; fine and coarse weigh the two layers.</summary>
    public static Vector3 GetVector3(float speed, float offsetY, float offsetZ, float fine, float coarse)
    {
        float t = Time.time * speed;
        return new Vector3(Fractal(t, fine, coarse), Fractal(t + offsetY, fine, coarse), Fractal(t + offsetZ, fine, coarse));
    }

    static float Fractal(float t, float fine, float coarse)
    {
        float total = Mathf.Abs(fine) + Mathf.Abs(coarse);
        return total > 0f ? (coarse * Noise(t) + fine * Noise(t * 4f + 17.1f)) / total : 0f;
    }

    static float Noise(float t)
    {
        int i = (int)System.Math.Floor(t);
        float f = t - i;
        f = f * f * (3f - 2f * f);
        return Mathf.Lerp(Hash(i), Hash(i + 1), f);
    }

    static float Hash(int n)
    {
        unchecked
        {
            uint x = (uint)n * 747796405u + 2891336453u;
            x = ((x >> (int)((x >> 28) + 4u)) ^ x) * 277803737u;
            x = (x >> 22) ^ x;
            return x / (float)uint.MaxValue * 2f - 1f;
        }
    }
}
