// Replacement of the GuiHelper script (community IMGUI helper, see README): DrawLine draws a line of
// the given colour and width as a texture strip turned about its start point.
using UnityEngine;

public static class GuiHelper
{
    static Texture2D lineTexture;

    public static void DrawLine(Vector2 from, Vector2 to, Color color, int width)
    {
        if (lineTexture == null) lineTexture = new Texture2D(1, 1);
        var d = to - from;
        float angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
        Matrix4x4 saved = GUI.matrix;
        Color savedColor = GUI.color;
        var pivot = new Vector3(from.x, from.y, 0f);
        GUI.matrix = saved * Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
        GUI.color = color;
        GUI.DrawTexture(new Rect(from.x, from.y - width * 0.5f, d.magnitude, width), lineTexture);
        GUI.matrix = saved;
        GUI.color = savedColor;
    }
}
