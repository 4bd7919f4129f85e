// Stand-in of UnityEngine.Input (engine stand-in, see README): keys, mouse buttons, axes and clicks come
// from the host, which queues them for the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> queued = new List<KeyValuePair<KeyCode, bool>>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<string> queuedClicks = new List<string>();
        static readonly List<KeyValuePair<string, string>> queuedText = new List<KeyValuePair<string, string>>();
        internal static readonly List<string> Clicks = new List<string>();
        internal static readonly List<KeyValuePair<string, string>> Text = new List<KeyValuePair<string, string>>();
        internal static readonly List<KeyCode> KeysThisFrame = new List<KeyCode>();

        /// <summary>
        /// The setter lets the host move the pointer; Unity's mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; private set; } = string.Empty;

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); queued.Clear(); axes.Clear();
            queuedClicks.Clear(); queuedText.Clear(); Clicks.Clear(); Text.Clear(); KeysThisFrame.Clear();
            mousePosition = Vector3.zero;
        }

        internal static void QueueKey(KeyCode key)
        {
            queued.Add(new KeyValuePair<KeyCode, bool>(key, true));
            queued.Add(new KeyValuePair<KeyCode, bool>(key, false));
        }

        internal static void SetKey(KeyCode key, bool pressed) { queued.Add(new KeyValuePair<KeyCode, bool>(key, pressed)); }
        internal static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void QueueClick(string caption) { queuedClicks.Add(caption); }
        internal static void QueueText(string control, string text) { queuedText.Add(new KeyValuePair<string, string>(control, text)); }

        /// <summary>Applies what the host queued: one press or release per key per frame.</summary>
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear(); KeysThisFrame.Clear();
            var applied = new HashSet<KeyCode>();
            foreach (var q in queued.ToList())
            {
                if (!applied.Add(q.Key)) continue;
                queued.Remove(q);
                if (q.Value && held.Add(q.Key)) { down.Add(q.Key); KeysThisFrame.Add(q.Key); }
                if (!q.Value && held.Remove(q.Key)) up.Add(q.Key);
            }
            // Only printable ASCII key codes make it in, so letters are always lowercase whatever
            // Shift does, and Return or Backspace never appear, unlike Unity, which puts "\n" and
            // "\b" in inputString.
            inputString = new string(KeysThisFrame.Where(k => (int)k >= 32 && (int)k < 127).Select(k => (char)k).ToArray());
            Clicks.Clear(); Clicks.AddRange(queuedClicks); queuedClicks.Clear();
            Text.Clear(); Text.AddRange(queuedText); queuedText.Clear();
        }

        internal static void EndFrame()
        {
            foreach (var c in Clicks) Debug.LogWarning("Nothing on the screen to click: " + c);
            foreach (var t in Text) Debug.LogWarning("No text field to type into: " + (t.Key ?? "(focused)"));
            Clicks.Clear(); Text.Clear();
        }

        /// <summary>Takes the queued click for this caption, if there is one.</summary>
        internal static bool TakeClick(string caption)
        {
            if (string.IsNullOrEmpty(caption)) return false;
            int i = Clicks.IndexOf(caption);
            if (i < 0) return false;
            Clicks.RemoveAt(i);
            return true;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        /// <summary>
        /// An unknown name gives KeyCode.None, so the string overloads just return false, where
        /// Unity throws an ArgumentException.
        /// </summary>
        static KeyCode KeyFromName(string name)
        {
            KeyCode k;
            if (name.Length == 1) return (KeyCode)char.ToLowerInvariant(name[0]);
            return System.Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None;
        }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        /// <summary>
        /// An axis the host never set reads 0 here, where Unity throws for an axis missing from the
        /// Input Manager; values also come back unsmoothed.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
    }
}
