/*
 * Holds the layout values and derived rectangles for the trade window. The box size is a fraction
 * of the current screen, recomputed on every access, so it follows resolution changes. The popup
 * texture is loaded from Resources on first access and cached.
 */
using UnityEngine;

public static class TradeGfx
{
    static UnityEngine.Texture2D popup;

    public static float pxAbsBoxLeft = 10;
    public static float pxAbsBoxTop = 40;
    public static float pxItmWidth = 40;
    public static float pxItmHeight = 40;

    public static float pctBoxWidth = 0.45f;
    /// <summary>
    /// Box height as a fraction of screen height, applied in pxBoxH.
    /// </summary>
    public static float pctBoxHeight = 0.69148934f;

    public static float pxScrW { get { return UnityEngine.Screen.width; } }
    public static float pxScrH { get { return UnityEngine.Screen.height; } }

    /// <summary>
    /// For example, a 1920 × 1080 screen gives a box of 864 × about 746.8 px.
    /// </summary>
    public static float pxBoxW { get { return pxScrW * pctBoxWidth; } }
    public static float pxBoxH { get { return pxScrH * pctBoxHeight; } }

    public static UnityEngine.Texture2D Popup {
        get {
            // Loaded only while the cached field is null, then reused.
            return popup ?? (popup = (UnityEngine.Texture2D)UnityEngine.Resources.Load("img/shop/popup"));
        }
    }

    public static UnityEngine.Rect RelBoxRect { get { return new UnityEngine.Rect(0, 0, pxBoxW, pxBoxH); } }
    public static UnityEngine.Rect AbsBoxRect { get { return new UnityEngine.Rect(pxAbsBoxLeft, pxAbsBoxTop, pxBoxW, pxBoxH); } }

    /// <summary>
    /// The popup is four items wide and two tall: 160 × 80 px with the defaults.
    /// </summary>
    public static UnityEngine.Rect RelPopupRect { get { return new UnityEngine.Rect(0, 0, pxItmWidth * 4, pxItmHeight * 2); } }
}
