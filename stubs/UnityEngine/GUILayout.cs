// Stand-in of UnityEngine.GUILayout and GUILayoutUtility (engine stand-in, see README): the controls of
// GUI, placed by a plain layout (a vertical stack, side by side inside BeginHorizontal) so that code
// reading the rects works.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUILayout
    {
        const float LineHeight = 20f, Spacing = 4f;

        class Area
        {
            public Rect rect;
            public bool horizontal;
            public float cursor;
            public float extent;
        }

        static readonly Stack<Area> areas = new Stack<Area>();
        static Rect last;

        internal static void BeginPass()
        {
            areas.Clear();
            areas.Push(new Area { rect = new Rect(0, 0, Screen.width, Screen.height) });
        }

        static Area Current { get { if (areas.Count == 0) BeginPass(); return areas.Peek(); } }

        internal static Rect Next(GUILayoutOption[] options, float height = LineHeight)
        {
            var a = Current;
            // Each control is 20 high, and 100 wide in a horizontal group or the full area width
            // otherwise, unless an option sets it; Unity measures it from its content and style.
            float w = a.horizontal ? 100f : a.rect.width, h = height;
            foreach (var o in options ?? new GUILayoutOption[0])
            {
                if (o.kind == "width" || o.kind == "minwidth" && o.value > w || o.kind == "maxwidth" && o.value < w) w = o.value;
                if (o.kind == "height" || o.kind == "minheight" && o.value > h || o.kind == "maxheight" && o.value < h) h = o.value;
            }
            Rect r;
            if (a.horizontal) { r = new Rect(a.rect.x + a.cursor, a.rect.y, w, h); a.cursor += w + Spacing; a.extent = Mathf.Max(a.extent, h); }
            else { r = new Rect(a.rect.x, a.rect.y + a.cursor, w, h); a.cursor += h + Spacing; a.extent = Mathf.Max(a.extent, w); }
            last = r;
            return r;
        }

        static void Begin(bool horizontal, GUILayoutOption[] options)
        {
            var r = Next(options, 0f);
            areas.Push(new Area { rect = r, horizontal = horizontal });
        }

        static void End()
        {
            if (areas.Count <= 1) return;
            var inner = areas.Pop();
            var outer = Current;
            float size = inner.horizontal ? inner.extent : inner.cursor;
            if (outer.horizontal) { outer.cursor += (inner.horizontal ? inner.cursor : inner.extent); outer.extent = Mathf.Max(outer.extent, size); }
            else outer.cursor += inner.horizontal ? inner.extent + Spacing : inner.cursor;
            last = inner.rect;
        }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("maxwidth", maxWidth); }
        /// <summary>
        /// Next reads no expand options, so this one has no effect here; in Unity it lets the
        /// control grow to fill the room or stops it from doing so.
        /// </summary>
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandwidth", expand ? 1 : 0); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("expandheight", expand ? 1 : 0); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(Next(options), text); }
        public static void Label(Texture image, params GUILayoutOption[] options) { GUI.Label(Next(options), image); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Label(Next(options), content); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(Next(options), text, style); }
        public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(Next(options), image, style); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(Next(options), content, style); }

        public static void Box(string text, params GUILayoutOption[] options) { GUI.Box(Next(options), text); }
        public static void Box(Texture image, params GUILayoutOption[] options) { GUI.Box(Next(options), image); }
        public static void Box(GUIContent content, params GUILayoutOption[] options) { GUI.Box(Next(options), content); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(Next(options), text, style); }
        public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(Next(options), image, style); }
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(Next(options), content, style); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(Next(options), text); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return GUI.Button(Next(options), image); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Button(Next(options), content); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(Next(options), text, style); }
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(Next(options), image, style); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(Next(options), content, style); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Toggle(Next(options), value, text); }
        public static bool Toggle(bool value, Texture image, params GUILayoutOption[] options) { return GUI.Toggle(Next(options), value, image); }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return GUI.Toggle(Next(options), value, content); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Toggle(Next(options), value, text, style); }
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Toggle(Next(options), value, content, style); }

        public static string TextField(string text, params GUILayoutOption[] options) { Next(options); return GUI.Field(text, false); }
        /// <summary>
        /// maxLength is ignored, unlike Unity's, which cuts the text to that length.
        /// </summary>
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { Next(options); return GUI.Field(text, false); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { Next(options); return GUI.Field(text, false); }
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { Next(options); return GUI.Field(text, false); }
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { Next(options); return GUI.Field(password, true); }
        public static string PasswordField(string password, char maskChar, int maxLength, params GUILayoutOption[] options) { Next(options); return GUI.Field(password, true); }
        public static string TextArea(string text, params GUILayoutOption[] options) { Next(options); return GUI.Field(text, false); }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { Next(options); return GUI.Field(text, false); }
        public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { Next(options); return GUI.Field(text, false); }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.HorizontalSlider(Next(options), value, leftValue, rightValue); }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) { return GUI.HorizontalSlider(Next(options), value, leftValue, rightValue); }

        /// <summary>
        /// The whole grid takes a single line here whatever xCount is; Unity lays its buttons out
        /// in rows of xCount.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { Next(options); return GUI.Grid(selected, texts); }
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { Next(options); return GUI.Grid(selected, texts); }
        public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, params GUILayoutOption[] options) { Next(options); return GUI.Grid(selected, contents.Select(GUI.Caption).ToArray()); }

        public static void Space(float pixels)
        {
            var a = Current;
            a.cursor += pixels;
        }

        /// <summary>
        /// Adds no space here; in Unity it takes up the room left over and pushes the controls
        /// after it to the far side.
        /// </summary>
        public static void FlexibleSpace() { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true, options); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { Begin(true, options); }
        public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(new Rect(), text, style); Begin(true, options); }
        public static void EndHorizontal() { End(); }
        public static void BeginVertical(params GUILayoutOption[] options) { Begin(false, options); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Begin(false, options); }
        public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(new Rect(), text, style); Begin(false, options); }
        public static void EndVertical() { End(); }

        public static void BeginArea(Rect screenRect) { areas.Push(new Area { rect = screenRect }); }
        public static void BeginArea(Rect screenRect, string text) { GUI.Box(screenRect, text); BeginArea(screenRect); }
        public static void BeginArea(Rect screenRect, GUIStyle style) { BeginArea(screenRect); }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { GUI.Box(screenRect, text, style); BeginArea(screenRect); }
        public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) { GUI.Box(screenRect, content, style); BeginArea(screenRect); }
        public static void EndArea() { if (areas.Count > 1) areas.Pop(); }

        /// <summary>
        /// The scroll position comes back unchanged; Unity returns it as the user scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { Begin(false, options); return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { Begin(false, options); return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { Begin(false, options); return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) { Begin(false, options); return scrollPosition; }
        public static void EndScrollView() { End(); }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return Window(id, screenRect, func, text, GUI.skin.window, options); }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) { return Window(id, screenRect, func, GUI.Caption(content), GUI.skin.window, options); }
        /// <summary>
        /// The window keeps the rect it was given; Unity's layout window grows or shrinks it to fit
        /// its contents.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            areas.Push(new Area { rect = screenRect });
            var r = GUI.DoWindow(id, screenRect, func, text);
            if (areas.Count > 1) areas.Pop();
            return r;
        }

        internal static Rect Last { get { return last; } }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetRect(float width, float height) { return GUILayout.Next(new[] { GUILayout.Width(width) }, height); }
        public static Rect GetRect(float width, float height, params GUILayoutOption[] options) { return GUILayout.Next(new[] { GUILayout.Width(width) }.Concat(options).ToArray(), height); }
        public static Rect GetRect(float width, float height, GUIStyle style) { return GetRect(width, height); }
        public static Rect GetRect(float width, float height, GUIStyle style, params GUILayoutOption[] options) { return GetRect(width, height, options); }
        public static Rect GetRect(GUIContent content, GUIStyle style) { return GUILayout.Next(null); }
        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUILayout.Next(options); }
        /// <summary>
        /// Always takes the largest size in the range; Unity picks a size within it from the room
        /// available.
        /// </summary>
        public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUIStyle style) { return GUILayout.Next(new[] { GUILayout.Width(maxWidth) }, maxHeight); }
        /// <summary>
        /// The height is 100 over the aspect whatever width the rect gets, so the ratio holds only
        /// when the width is 100; Unity fits the height to the actual width.
        /// </summary>
        public static Rect GetAspectRect(float aspect) { return GUILayout.Next(null, 100f / Mathf.Max(aspect, 0.01f)); }
        public static Rect GetAspectRect(float aspect, params GUILayoutOption[] options) { return GUILayout.Next(options, 100f / Mathf.Max(aspect, 0.01f)); }
        public static Rect GetLastRect() { return GUILayout.Last; }
    }
}
