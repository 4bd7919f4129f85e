// Stand-in of UnityEngine's immediate-mode GUI (engine stand-in, see README): nothing is drawn; each
// OnGUI pass records what it shows, a line per control, into the frame's screen text, and buttons,
// toggles, text fields and sliders answer the clicks and typing that the host queued for the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class GUI
    {
        static GUISkin skinValue;
        static readonly Stack<Rect> groups = new Stack<Rect>();
        static string nextControlName;
        static string lastLabel;
        internal static string focusedControl;
        static int fieldIndex, sliderIndex;
        static bool pendingTab;
        static string tooltipValue;

        public static GUISkin skin { get { return skinValue ?? (skinValue = GUISkin.Default); } set { skinValue = value; } }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }
        /// <summary>As in the engine, never null: no tooltip reads as empty.</summary>
        public static string tooltip { get { return tooltipValue ?? string.Empty; } set { tooltipValue = value; } }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>One frame's OnGUI: a KeyDown pass per key pressed, then the recorded pass, each after a Layout pass as in the engine.</summary>
        internal static void RunFrame(List<MonoBehaviour> scripts)
        {
            var lines = new List<string>();
            foreach (var key in Input.KeysThisFrame.ToList())
            {
                if (key == KeyCode.Tab) pendingTab = true;
                foreach (var b in scripts) Pass(b, new Event { type = EventType.Layout }, null);
                // One event for all scripts: one that uses it takes it from the others.
                var e = new Event { type = EventType.KeyDown, keyCode = key, character = KeyChar(key) };
                foreach (var b in scripts) Pass(b, e, null);
            }
            foreach (var b in scripts) Pass(b, new Event { type = EventType.Layout }, null);
            foreach (var b in scripts) Pass(b, new Event { type = EventType.Repaint, mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) }, lines);
            pendingTab = false;
            foreach (var writer in Host.ScreenWriters.ToList()) writer(lines);
            foreach (var c in Input.Clicks.ToList())
                if (Host.ClickTargets.ToList().Any(t => t(c))) Input.Clicks.Remove(c);
            foreach (var t in Input.Text.ToList())
                if (Host.TypeTargets.ToList().Any(h => h(t.Key, t.Value))) Input.Text.Remove(t);
            Host.screen = lines;
        }

        static char KeyChar(KeyCode key)
        {
            if (key == KeyCode.Return || key == KeyCode.KeypadEnter) return '\n';
            return (int)key >= 32 && (int)key < 127 ? (char)key : '\0';
        }

        static List<string> recording;

        static void Pass(MonoBehaviour b, Event e, List<string> lines)
        {
            if (b.destroyed || !b.enabled || !b.gameObject.Live) return;
            Event.current = e;
            recording = lines;
            groups.Clear();
            GUILayout.BeginPass();
            skinValue = null;
            matrix = Matrix4x4.identity;
            color = backgroundColor = contentColor = Color.white;
            enabled = true;
            fieldIndex = sliderIndex = 0;
            PlayerLoop.Call(b, "OnGUI");
            recording = null;
            Event.current = null;
        }

        internal static void Record(string kind, string text)
        {
            if (recording == null) return;
            recording.Add(kind + ": " + (text ?? string.Empty));
        }

        internal static string Caption(GUIContent content)
        {
            if (content == null) return string.Empty;
            if (!string.IsNullOrEmpty(content.text)) return content.text;
            if (!string.IsNullOrEmpty(content.tooltip)) return content.tooltip;
            return content.image != null ? content.image.name : string.Empty;
        }

        internal static bool Clicked(string caption)
        {
            return recording != null && enabled && Input.TakeClick(caption);
        }

        // ---- plain controls ----
        public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
        public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
        public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(content.text)) { Record("label", content.text); lastLabel = content.text; }
        }

        public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
        public static void Box(Rect position, Texture image) { Box(position, new GUIContent(image), skin.box); }
        public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
        public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, new GUIContent(image), style); }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(content.text)) Record("box", content.text);
        }

        public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
        public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
        public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            var caption = Caption(content);
            // A button without a caption goes by its style's name.
            if (caption.Length == 0 && style != null) caption = style.name;
            Record("button", "[" + caption + "]");
            bool clicked = Clicked(caption);
            if (clicked) changed = true;
            return clicked;
        }

        public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, new GUIContent(text), skin.toggle); }
        public static bool Toggle(Rect position, bool value, Texture image) { return Toggle(position, value, new GUIContent(image), skin.toggle); }
        public static bool Toggle(Rect position, bool value, GUIContent content) { return Toggle(position, value, content, skin.toggle); }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, new GUIContent(text), style); }
        public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Toggle(position, value, new GUIContent(image), style); }

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            var caption = Caption(content);
            Record("toggle", (value ? "[x] " : "[ ] ") + caption);
            if (Clicked(caption)) { changed = true; return !value; }
            return value;
        }

        public static void SetNextControlName(string name) { nextControlName = name; }

        /// <summary>A text field: typing queued for its name, its label, or the focused field replaces its text.</summary>
        internal static string Field(string text, bool password)
        {
            string name = ControlName("field" + fieldIndex++);
            if (recording == null) return text;
            if (pendingTab && focusedControl == "\u0001next") { focusedControl = name; pendingTab = false; }
            else if (pendingTab && focusedControl == name) focusedControl = "\u0001next";
            if (focusedControl == null) focusedControl = name;
            for (int i = 0; i < Input.Text.Count; i++)
            {
                var t = Input.Text[i];
                // A field is named by its label or any line of it.
                bool mine = t.Key == null ? focusedControl == name : Names(name, t.Key);
                if (!mine) continue;
                Input.Text.RemoveAt(i);
                focusedControl = name;
                text = t.Value;
                changed = true;
                break;
            }
            Record(password ? "password" : "field", name + " = " + (password ? new string('*', (text ?? "").Length) : text));
            return text;
        }

        public static string TextField(Rect position, string text) { return Field(text, false); }
        /// <summary>
        /// maxLength is ignored here, so typed text is kept whole; Unity's TextField cuts it to
        /// that many characters.
        /// </summary>
        public static string TextField(Rect position, string text, int maxLength) { return Field(text, false); }
        public static string TextField(Rect position, string text, GUIStyle style) { return Field(text, false); }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return Field(text, false); }
        /// <summary>
        /// maskChar is ignored: the recorded line always masks with '*', where Unity shows the
        /// given character.
        /// </summary>
        public static string PasswordField(Rect position, string password, char maskChar) { return Field(password, true); }
        public static string TextArea(Rect position, string text) { return Field(text, false); }
        public static string TextArea(Rect position, string text, GUIStyle style) { return Field(text, false); }

        /// <summary>The control's name: the one set for it, else the label drawn before it, else the fallback.</summary>
        static string ControlName(string fallback)
        {
            string name = nextControlName ?? (lastLabel != null ? lastLabel.Trim().TrimEnd(':').Trim() : null) ?? fallback;
            nextControlName = null;
            lastLabel = null;
            return name;
        }

        /// <summary>Whether typing for this name is meant for the control: its name, or any line of it.</summary>
        internal static bool Names(string name, string typedFor)
        {
            return string.Equals(typedFor, name, StringComparison.OrdinalIgnoreCase)
                || name.Split('\n').Any(l => string.Equals(typedFor, l.Trim().TrimEnd(':').Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A slider, named as a field is: a number typed for its name moves it, kept between its two ends, as a drag does.</summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            string name = ControlName("slider" + sliderIndex++);
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            for (int i = 0; recording != null && i < Input.Text.Count; i++)
            {
                float typed;
                var t = Input.Text[i];
                if (t.Key == null || !Names(name, t.Key) || !float.TryParse(t.Value, System.Globalization.NumberStyles.Float, culture, out typed)) continue;
                Input.Text.RemoveAt(i);
                value = Mathf.Clamp(typed, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
                changed = true;
                break;
            }
            Record("slider", name + " = " + value.ToString("0.##", culture));
            return value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb) { return HorizontalSlider(position, value, leftValue, rightValue); }
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return HorizontalSlider(position, value, topValue, bottomValue); }

        internal static int Grid(int selected, string[] texts)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                Record("button", (i == selected ? "[*" : "[") + texts[i] + "]");
                if (Clicked(texts[i])) { changed = true; selected = i; }
            }
            return selected;
        }

        /// <summary>
        /// xCount is ignored, as nothing is laid out; in Unity it sets how many buttons go in a
        /// row.
        /// </summary>
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) { return Grid(selected, texts); }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return Grid(selected, texts); }
        public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount, GUIStyle style) { return Grid(selected, content.Select(Caption).ToArray()); }
        public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount) { return Grid(selected, images.Select(i => i != null ? i.name : "").ToArray()); }
        public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount, GUIStyle style) { return SelectionGrid(position, selected, images, xCount); }

        // ---- art: nothing to record ----
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { }

        // ---- groups, scroll views and windows ----
        public static void BeginGroup(Rect position) { groups.Push(position); }
        public static void BeginGroup(Rect position, GUIStyle style) { groups.Push(position); }
        public static void BeginGroup(Rect position, string text) { Box(position, text); groups.Push(position); }
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) { Box(position, content, style); groups.Push(position); }
        public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }

        /// <summary>
        /// The position comes back unchanged and nothing inside is shifted; Unity returns the
        /// position as the user scrolls and offsets the content by it.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { groups.Push(position); return scrollPosition; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return BeginScrollView(position, scrollPosition, viewRect); }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return BeginScrollView(position, scrollPosition, viewRect); }
        public static void EndScrollView() { EndGroup(); }
        public static void EndScrollView(bool handleScrollWheel) { EndGroup(); }

        public delegate void WindowFunction(int id);

        internal static Rect DoWindow(int id, Rect clientRect, WindowFunction func, string title)
        {
            Record("window", title);
            groups.Push(clientRect);
            if (func != null) func(id);
            if (groups.Count > 0) groups.Pop();
            return clientRect;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return DoWindow(id, clientRect, func, text); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image) { return DoWindow(id, clientRect, func, image != null ? image.name : ""); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) { return DoWindow(id, clientRect, func, Caption(content)); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return DoWindow(id, clientRect, func, text); }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style) { return DoWindow(id, clientRect, func, Caption(title)); }
        /// <summary>
        /// Does nothing here; in Unity it lets the user drag the window, and Window then returns
        /// the moved rect.
        /// </summary>
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void FocusWindow(int windowID) { }
        public static void UnfocusWindow() { }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
}
