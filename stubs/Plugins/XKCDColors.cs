// Replacement of the XKCDColors script (community colour table, see README): the named colours that
// src uses, and ColorTranslator.FromHtml for "#RRGGBB" or "#RRGGBBAA".
using System.Globalization;
using UnityEngine;

public static class XKCDColors
{
    public static readonly Color LightGrey = ColorTranslator.FromHtml("#D8DCD6");
    public static readonly Color AlmostBlack = ColorTranslator.FromHtml("#070D0D");

    public static class ColorTranslator
    {
        public static Color FromHtml(string html)
        {
            string hex = html.TrimStart('#');
            uint v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }
    }
}
