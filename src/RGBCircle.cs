using UnityEngine;

/// <summary>
/// The colour wheel: hue around the circle, saturation from the centre out. Holding the left
/// mouse button over it picks that colour at the current colour's brightness.
/// </summary>
public static class RGBCircle
{
    const float SIZE = 128f;

    public static Color Layout(Color current, string label, Texture circle)
    {
        GUILayout.BeginVertical();
        GUILayout.Label(label);
        Rect rect = GUILayoutUtility.GetRect(SIZE, SIZE);
        GUI.DrawTexture(rect, circle);
        GUILayout.EndVertical();

        Vector2 mouse = Event.current.mousePosition;
        if (!Input.GetMouseButton(0) || !rect.Contains(mouse))
            return current;
        Vector2 offset = (mouse - rect.center) / (SIZE / 2f);
        if (offset.magnitude > 1f)
            return current;

        float hue = Mathf.Atan2(-offset.y, offset.x) / (2f * Mathf.PI);
        if (hue < 0f)
            hue += 1f;
        float value = Mathf.Max(current.r, Mathf.Max(current.g, current.b));
        Color c = Color.Lerp(Color.white, Hue(hue), offset.magnitude);
        return new Color(c.r * value, c.g * value, c.b * value, current.a);
    }

    /// <summary>The fully saturated colour of a hue from 0 to 1 (red, yellow, green, cyan, blue, magenta).</summary>
    static Color Hue(float hue)
    {
        float h = hue * 6f;
        float x = 1f - Mathf.Abs(h % 2f - 1f);
        switch ((int)h % 6)
        {
            case 0: return new Color(1, x, 0);
            case 1: return new Color(x, 1, 0);
            case 2: return new Color(0, 1, x);
            case 3: return new Color(0, x, 1);
            case 4: return new Color(x, 0, 1);
            default: return new Color(1, 0, x);
        }
    }
}
