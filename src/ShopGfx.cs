/*
 * Holds the shop window's layout numbers and textures for ShopBox. Fixed sizes are plain fields:
 * px values are pixels, and pct values are fractions of the box width or height. The computed
 * properties read Screen.width and Screen.height on every access, so the box, item area, scroll
 * box, title and dialog rectangles follow the current resolution. Each texture is loaded from
 * Resources the first time it is read and then kept in a static field.
 */
using UnityEngine;

public static class ShopGfx
{
    private static Texture2D shelf;
    private static Texture2D bg;
    private static Texture2D fg;
    private static Texture2D slider;
    private static Texture2D slider_mouseover;
    private static Texture2D x;
    private static Texture2D popup;
    private static Texture2D selector;
    private static Texture2D dialogBg;
    private static Texture2D dialogFg_l;
    private static Texture2D dialogFg_r;
    private static Texture2D dialogFg_m;
    private static Texture2D dialogFg_original;
    private static Texture2D title_m;
    private static Texture2D title_l;
    private static Texture2D title_r;

    /// <summary>
    /// Every field here is set once, when the type is first used. pxPopupH copies the dialog
    /// rectangle's height at that moment and does not change when the screen resizes afterwards.
    /// </summary>
    public static float
        pxShelfHeight = 39,
        pxAbsBoxLeft = 10,
        pxAbsBoxTop = 40,
        pxItmWidth = 40,
        pxItmPadY = 20,
        pxItmHeight = 40,
        pctBoxWidth = 0.45f,
        pctBoxHeight = 0.69148934f,
        pctItmBoxLeft = 0.075247526f,
        pctItmBoxTop = 0.0781893f,
        pctItmBoxBottom = 0.61728394f,
        pctItmBoxRight = 0.8712871f,
        pctScrollBoxLeft = 0.9128713f,
        pctScrollBoxRight = 0.96039605f,
        pctScrollBoxTop = 0.08230453f,
        pctScrollBoxBottom = 0.89506173f,
        pxSliderDiamondW = 42,
        pxSliderDiamondH = 42,
        pctFirstShelfPiece = 0.14285715f,
        pctShelfPieceDistance = 0.2093596f,
        pxShelfPadY = 20,
        pxPopupW = 100,
        pxPopupH = AbsDialogRect.height,
        pxDialogFgPieceW = 69,
        pxTitleH = 46,
        SelectorAngle = 0;

    /// <summary>
    /// Splits the width left over by four items into five equal gaps. For example, a 400 px item
    /// area gives (400 - 160) / 5 = 48 px.
    /// </summary>
    public static float pxItmPadX
    {
        get
        {
            return (pxItmBoxW - pxItmWidth * 4) / 5f;
        }
    }

    public static float pxScrW
    {
        get
        {
            return Screen.width;
        }
    }

    public static float pxScrH
    {
        get
        {
            return Screen.height;
        }
    }

    /// <summary>
    /// The box width is a fixed fraction of the screen width. For example, a 1000 px wide screen
    /// gives a 450 px box.
    /// </summary>
    public static float pxBoxW
    {
        get
        {
            return pxScrW * pctBoxWidth;
        }
    }

    public static float pxBoxH
    {
        get
        {
            return pxScrH * pctBoxHeight;
        }
    }

    /// <summary>
    /// This and the following item and scroll-box edges are measured from the box's own top-left
    /// corner. That suits drawing inside the group ShopBox begins at AbsBoxRect.
    /// </summary>
    public static float pxItmBoxLeft
    {
        get
        {
            return pctItmBoxLeft * pxBoxW;
        }
    }

    public static float pxItmBoxRight
    {
        get
        {
            return pctItmBoxRight * pxBoxW;
        }
    }

    public static float pxItmBoxTop
    {
        get
        {
            return pctItmBoxTop * pxBoxH;
        }
    }

    public static float pxItmBoxBottom
    {
        get
        {
            return pctItmBoxBottom * pxBoxH;
        }
    }

    /// <summary>
    /// Width and height are recomputed from the two edge fractions on every read.
    /// </summary>
    public static float pxItmBoxW
    {
        get
        {
            return pxItmBoxRight - pxItmBoxLeft;
        }
    }

    public static float pxItmBoxH
    {
        get
        {
            return pxItmBoxBottom - pxItmBoxTop;
        }
    }

    public static float pxScrollBoxLeft
    {
        get
        {
            return pctScrollBoxLeft * pxBoxW;
        }
    }

    public static float pxScrollBoxRight
    {
        get
        {
            return pctScrollBoxRight * pxBoxW;
        }
    }

    public static float pxScrollBoxTop
    {
        get
        {
            return pctScrollBoxTop * pxBoxH;
        }
    }

    public static float pxScrollBoxBottom
    {
        get
        {
            return pctScrollBoxBottom * pxBoxH;
        }
    }

    public static float pxScrollBoxW
    {
        get
        {
            return pxScrollBoxRight - pxScrollBoxLeft;
        }
    }

    public static float pxScrollBoxH
    {
        get
        {
            return pxScrollBoxBottom - pxScrollBoxTop;
        }
    }

    public static float pxTitleW
    {
        get
        {
            return pxBoxW * 3 / 4f;
        }
    }

    public static Texture2D Shelf
    {
        get
        {
            // Loads the texture the first time it is read and caches it. If Resources.Load finds
            // nothing, null is not cached, so the load is tried again on the next read. The same
            // pattern holds for every texture property below.
            return shelf ?? (shelf = (Texture2D)Resources.Load("img/shop/shop_shelf"));
        }
    }

    public static Texture2D Bg
    {
        get
        {
            return bg ?? (bg = (Texture2D) Resources.Load("img/shop/shop_bg"));
        }
    }

    public static Texture2D Fg
    {
        get
        {
            return fg ?? (fg = (Texture2D)Resources.Load("img/shop/shop_fg"));
        }
    }

    public static Texture2D Slider
    {
        get
        {
            return slider ?? (slider = (Texture2D)Resources.Load("img/shop/shop_slider"));
        }
    }

    public static Texture2D Slider_MouseOver
    {
        get
        {
            return slider_mouseover ?? (slider_mouseover = (Texture2D)Resources.Load("img/shop/shop_slider_mouseover"));
        }
    }

    public static Texture2D X
    {
        get
        {
            return x ?? (x = (Texture2D)Resources.Load("img/shop/x"));
        }
    }

    public static Texture2D Popup
    {
        get
        {
            return popup ?? (popup = (Texture2D)Resources.Load("img/shop/popup"));
        }
    }

    public static Texture2D Selector
    {
        get
        {
            return selector ?? (selector = (Texture2D)Resources.Load("img/shop/shop_selector"));
        }
    }

    public static Texture2D DialogBg
    {
        get
        {
            return dialogBg ?? (dialogBg = (Texture2D) Resources.Load("img/shop/dialog_bg"));
        }
    }

    public static Texture2D DialogFg_l
    {
        get
        {
            return dialogFg_l ?? (dialogFg_l = (Texture2D) Resources.Load("img/shop/dialog_fg_l"));
        }
    }

    public static Texture2D DialogFg_r
    {
        get
        {
            return dialogFg_r ?? (dialogFg_r = (Texture2D) Resources.Load("img/shop/dialog_fg_r"));
        }
    }

    public static Texture2D DialogFg_m
    {
        get
        {
            return dialogFg_m ?? (dialogFg_m = (Texture2D)Resources.Load("img/shop/dialog_fg_m"));
        }
    }

    public static Texture2D DialogFg_Original
    {
        get
        {
            return dialogFg_original ?? (dialogFg_original = (Texture2D)Resources.Load("img/shop/dialog_fg_original"));
        }
    }

    public static Texture2D Title_M
    {
        get
        {
            return title_m ?? (title_m = (Texture2D)Resources.Load("img/shop/title_m"));
        }
    }

    public static Texture2D Title_L
    {
        get
        {
            return title_l ?? (title_l = (Texture2D)Resources.Load("img/shop/title_l"));
        }
    }

    public static Texture2D Title_R
    {
        get
        {
            return title_r ?? (title_r = (Texture2D)Resources.Load("img/shop/title_r"));
        }
    }
    
    /// <summary>
    /// Centred horizontally over the box and raised by half its own height, so the title straddles
    /// the box's top edge.
    /// </summary>
    public static Rect AbsTitleRect
    {
        get
        {
            return new Rect(AbsBoxRect.xMin + pxBoxW /2 - pxTitleW /2, AbsBoxRect.yMin - pxTitleH /2, pxTitleW, pxTitleH);
        }
    }

    /// <summary>
    /// The box at the origin, for drawing inside the group that ShopBox begins at AbsBoxRect.
    /// </summary>
    public static Rect RelBoxRect
    {
        get
        {
            return new Rect(0, 0, pxBoxW, pxBoxH);
        }
    }

    /// <summary>
    /// The box in screen coordinates, used to begin the drawing group.
    /// </summary>
    public static Rect AbsBoxRect
    {
        get
        {
            return new Rect(pxAbsBoxLeft, pxAbsBoxTop, pxBoxW, pxBoxH);
        }
    }

    public static Rect ItmBoxRect
    {
        get
        {
            return new Rect(pxItmBoxLeft, pxItmBoxTop, pxItmBoxW, pxItmBoxH);
        }
    }

    /// <summary>
    /// Starts 10 px below the box and reaches 10 px above the screen bottom. For example, with a
    /// 1000 px screen height and a box about 691 px tall from y = 40, the dialog spans about y =
    /// 741 to 990.
    /// </summary>
    public static Rect AbsDialogRect
    {
        get
        {
            return new Rect(pxAbsBoxLeft + pxBoxW * 1.5f/5f, pxAbsBoxTop + pxBoxH + 10, pxBoxW * 3f / 4f - 64, Screen.height - 10 - (pxAbsBoxTop + pxBoxH + 10));
        }
    }

    /// <summary>
    /// Draws the selection highlight over an item and then puts back the GUI matrix saved before
    /// drawing, so any matrix change stays local to this call.
    /// </summary>
    public static void DrawSelector(Rect itemRect)
    {
        var tmp = GUI.matrix;
        GUI.DrawTexture(itemRect, Selector);
        GUI.matrix = tmp;
    }
}
