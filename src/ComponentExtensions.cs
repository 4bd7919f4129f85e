using UnityEngine;

public static class ComponentExtensions
{
    /// <summary>
    /// This function is only necessary because Unity overrides == and != and other boolean
    /// operators to handle C++ checks, so the null-coalescing operator doesn't really
    /// register destroyed objects as null.
    /// </summary>
    public static T NullCoalesce<T>(this T value1, T value2) where T : Component
    {
        if (value1 == null || value1.ToString() == "null")
        {
            return value2;
        }
        return value1;
    }

    /// <summary>
    /// Sets the layer on this transform and on every descendant, depth first.
    /// </summary>
    public static void ChangeLayersRecursively(this Transform trans, int layer)
    {
        trans.gameObject.layer = layer;
        foreach (Transform child in trans)
        {
            child.ChangeLayersRecursively(layer);
        }
    }
}
