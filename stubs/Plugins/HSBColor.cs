// Replacement of the HSBColor script (community helper, see README): a colour as hue, saturation,
// brightness and alpha (each 0..1), converted to and from Color.
using UnityEngine;

public struct HSBColor
{
    public float h, s, b, a;

    public HSBColor(float h, float s, float b, float a) { this.h = h; this.s = s; this.b = b; this.a = a; }

    public static HSBColor FromColor(Color c)
    {
        var hsv = UEx.ColorX.GetHSV(c);
        return new HSBColor(hsv.Hue, hsv.Saturation, hsv.Value, hsv.Alpha);
    }

    /// <summary>The colour; a hue outside 0..1 wraps round the circle.</summary>
    public Color ToColor()
    {
        return new UEx.ColorSpace.HSV { Hue = h, Saturation = s, Value = b, Alpha = a }.GetColor();
    }
}
