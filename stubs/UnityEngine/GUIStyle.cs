// Stand-in of UnityEngine's GUI styling and events (engine stand-in, see README): GUIContent, GUIStyle,
// GUISkin (a placeholder skin with the default styles), Event and GUIUtility.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
    public enum TextClipping { Overflow, Clip }

    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(""); } }
        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent() : this(string.Empty) { }
        public GUIContent(string text) { this.text = text; tooltip = string.Empty; }
        public GUIContent(Texture image) { this.image = image; text = tooltip = string.Empty; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; tooltip = string.Empty; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; text = string.Empty; }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }
        public string name = string.Empty;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
        public RectOffset border = new RectOffset(), margin = new RectOffset(), padding = new RectOffset(), overflow = new RectOffset();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap, richText = true, stretchWidth = true, stretchHeight;
        public float fixedWidth, fixedHeight;
        public ImagePosition imagePosition;
        public TextClipping clipping;
        public Vector2 contentOffset;

        public GUIStyle() { }

        /// <summary>
        /// The copy shares the source's state and offset objects, so setting copy.normal.textColor
        /// also changes the source; in Unity the copy has its own.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; normal = other.normal; hover = other.hover; active = other.active; focused = other.focused;
            onNormal = other.onNormal; onHover = other.onHover; onActive = other.onActive; onFocused = other.onFocused;
            border = other.border; margin = other.margin; padding = other.padding; overflow = other.overflow;
            font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; imagePosition = other.imagePosition; clipping = other.clipping;
            contentOffset = other.contentOffset;
        }

        /// <summary>
        /// Line height is a fixed 1.25 times the font size, or 15 when fontSize is 0, whereas Unity
        /// takes it from the font.
        /// </summary>
        public float lineHeight { get { return (fontSize > 0 ? fontSize : 12) * 1.25f; } }

        /// <summary>Plain text metrics: a fixed advance per character.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            var lines = (content.text ?? string.Empty).Split('\n');
            float charWidth = (fontSize > 0 ? fontSize : 12) * 0.6f;
            return new Vector2(lines.Max(l => l.Length) * charWidth + padding.horizontal, lines.Length * lineHeight + padding.vertical);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            var size = CalcSize(content);
            // Rows are the measured width divided by the given width, rounded up (100 over 30
            // gives 4), not Unity's wrapping at word breaks.
            int rows = width > 0 && wordWrap ? Mathf.Max(1, Mathf.CeilToInt(size.x / width)) : 1;
            return rows * size.y;
        }

        public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
    }

    public class Font : Object
    {
        public Material material;
    }

    public sealed class GUISettings
    {
        public Color cursorColor = Color.white;
        public Color selectionColor = Color.blue;
    }

    public sealed class GUISkin : Object
    {
        public Font font;
        public GUIStyle box = Named("box"), label = Named("label"), textField = Named("textfield"), textArea = Named("textarea"),
            button = Named("button"), toggle = Named("toggle"), window = Named("window"),
            horizontalSlider = Named("horizontalslider"), horizontalSliderThumb = Named("horizontalsliderthumb"),
            verticalSlider = Named("verticalslider"), verticalSliderThumb = Named("verticalsliderthumb"),
            horizontalScrollbar = Named("horizontalscrollbar"), verticalScrollbar = Named("verticalscrollbar"), scrollView = Named("scrollview");
        public GUIStyle[] customStyles = new GUIStyle[0];
        public GUISettings settings = new GUISettings();

        static GUIStyle Named(string name) { return new GUIStyle { name = name }; }

        internal static readonly GUISkin Default = new GUISkin { name = "default" };

        IEnumerable<GUIStyle> All()
        {
            return new[] { box, label, textField, textArea, button, toggle, window, horizontalSlider, horizontalSliderThumb, verticalSlider,
                verticalSliderThumb, horizontalScrollbar, verticalScrollbar, scrollView }.Concat(customStyles ?? new GUIStyle[0]);
        }

        public GUIStyle FindStyle(string styleName) { return All().FirstOrDefault(s => s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)); }

        /// <summary>A style of the skin by name; a missing one is a plain style of that name, with a warning, as the engine does.</summary>
        public GUIStyle GetStyle(string styleName)
        {
            var style = FindStyle(styleName);
            if (style != null) return style;
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "' Repaint");
            return new GUIStyle { name = styleName };
        }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
        mouseDown = 0, mouseUp = 1, repaint = 7, layout = 8 }


    public class Event
    {
        public static Event current { get; set; }
        public EventType type;
        public KeyCode keyCode;
        public char character;
        public Vector2 mousePosition;
        public Vector2 delta;
        public int button;

        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag || type == EventType.MouseMove; } }
        public bool shift { get { return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift); } }
        public bool control { get { return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl); } }

        public void Use() { type = EventType.Used; }
        /// <summary>
        /// The control ID is ignored and the event's own type is returned, whereas Unity returns
        /// Ignore for mouse events while another control is hot.
        /// </summary>
        public EventType GetTypeForControl(int controlID) { return type; }
    }

    public static class GUIUtility
    {
        static int nextId;
        public static int hotControl { get; set; }
        public static int keyboardControl { get; set; }
        /// <summary>
        /// The counter only grows, so a control gets a new ID on every pass and the hint and rect
        /// are ignored; Unity restarts IDs each OnGUI pass so that a control keeps its ID between
        /// Layout and Repaint.
        /// </summary>
        public static int GetControlID(FocusType focus) { return ++nextId; }
        public static int GetControlID(int hint, FocusType focus) { return ++nextId; }
        public static int GetControlID(FocusType focus, Rect position) { return ++nextId; }
        /// <summary>
        /// These conversions return the point unchanged, without the GUI matrix and window offsets
        /// that Unity applies.
        /// </summary>
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint; }
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            GUI.matrix = Matrix4x4.TRS(new Vector3(pivotPoint.x, pivotPoint.y, 0), Quaternion.identity, new Vector3(scale.x, scale.y, 1))
                * Matrix4x4.TRS(new Vector3(-pivotPoint.x, -pivotPoint.y, 0), Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }

    public enum FocusType { Native, Keyboard, Passive }
}
