// The small host API of the engine stand-in (see README): the one type Unity lacks. The host (example/,
// tests/) registers the scene and prefab builders that Unity's scene files would hold, sets the settings,
// starts the program, runs frames, queues the player's input and reads what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly List<string> log = new List<string>();
        internal static List<string> screen = new List<string>();

        public static string DataPath { get; set; } = FindAssets();
        public static string PersistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "GameClient");
        public static bool IsDebugBuild { get; set; }
        /// <summary>Whether frames keep pace with the clock (a frame each Time.FrameTime), as a player's do;
        /// otherwise they run as fast as they can. Network replies take real time.</summary>
        public static bool RealTime { get; set; }
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static double nextFrame;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Standard output, kept apart from Console.Out, which the game may redirect into its log.</summary>
        public static readonly TextWriter Out = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
        /// <summary>Whether Debug output is also written to standard output.</summary>
        public static bool Echo { get; set; } = true;

        /// <summary>UI libraries hook in here: a click that no IMGUI control took goes to each in turn until one takes it.</summary>
        public static readonly List<Func<string, bool>> ClickTargets = new List<Func<string, bool>>();
        /// <summary>Typed text (control name or null, text) that no IMGUI field took.</summary>
        public static readonly List<Func<string, string, bool>> TypeTargets = new List<Func<string, string, bool>>();
        /// <summary>Called after each frame's OnGUI pass to add what else is on the screen.</summary>
        public static readonly List<Action<List<string>>> ScreenWriters = new List<Action<List<string>>>();

        static string FindAssets()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "Assets"))) return Path.Combine(dir.FullName, "Assets");
            return Path.GetFullPath("Assets");
        }

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

        /// <summary>Names the project's layers from layer 8 on, as its tag manager does; a name that isn't among them gets the next free layer when asked for.</summary>
        public static void NameLayers(params string[] names) { Physics.namedLayers.Clear(); Physics.namedLayers.AddRange(names); }

        internal static Func<GameObject> PrefabBuilder(string path)
        {
            Func<GameObject> b;
            return prefabs.TryGetValue(path, out b) ? b : null;
        }

        internal static int SceneCount { get { return scenes.Count; } }

        /// <summary>Forgets every scene object, builder, input and setting: a fresh process, for tests.</summary>
        public static void Reset()
        {
            PlayerLoop.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            scenes.Clear();
            prefabs.Clear();
            log.Clear();
            screen = new List<string>();
            ClickTargets.Clear();
            TypeTargets.Clear();
            ScreenWriters.Clear();
            QuitRequested = false;
            IsDebugBuild = false;
            RealTime = false;
        }

        /// <summary>Starts the program: calls the game's [RuntimeInitializeOnLoadMethod] methods, then loads scene 0,
        /// or the named scene (the editor's "play this scene").</summary>
        public static void Start(string firstScene = null)
        {
            try { Assembly.Load("Assembly-CSharp"); } catch (IOException) { }
            var engine = typeof(Host).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => a != engine && a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name)))
                foreach (var type in asm.GetTypes())
                    foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
            PlayerLoop.StartingUp = true;
            if (firstScene != null) QueueLevel(firstScene);
            else if (scenes.Count > 0) LoadScene(0);
        }

        internal static void QueueLevel(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
            QueueLevel(index);
        }

        internal static void QueueLevel(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
            if (PlayerLoop.InFrame) PlayerLoop.PendingLevelLoad = () => LoadScene(index);
            else LoadScene(index);
        }

        static void LoadScene(int index) { PlayerLoop.LoadLevel(index, scenes[index].Key, scenes[index].Value); }

        static void Frame()
        {
            if (RealTime)
            {
                double wait = nextFrame - clock.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
                nextFrame = Math.Max(nextFrame, clock.Elapsed.TotalSeconds - Time.FrameTime) + Time.FrameTime;
            }
            PlayerLoop.Frame();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds or the limit is reached; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>Clicks, in the next frame, the button or toggle with this caption, or a UI control of this name.</summary>
        public static void Click(string caption) { Input.QueueClick(caption); }

        /// <summary>Types text, in the next frame, into the named text field, or the focused one when name is null.</summary>
        public static void Type(string text, string controlName = null) { Input.QueueText(controlName, text); }

        /// <summary>Presses and releases a key: down in the next frame, up in the one after.</summary>
        public static void Key(KeyCode key) { Input.QueueKey(key); }

        public static void KeyDown(KeyCode key) { Input.SetKey(key, true); }

        public static void KeyUp(KeyCode key) { Input.SetKey(key, false); }

        public static void MousePosition(Vector3 position) { Input.mousePosition = position; }

        /// <summary>The scene's objects of this name, active or not.</summary>
        public static IEnumerable<GameObject> FindAll(string name) { return PlayerLoop.SceneObjects().Where(g => g.name == name); }

        public static void Axis(string name, float value) { Input.SetAxis(name, value); }

        /// <summary>What the screen showed in the last frame, a line per control.</summary>
        public static string ScreenText { get { return string.Join(Environment.NewLine, screen); } }

        public static IList<string> Screen { get { return screen.AsReadOnly(); } }

        /// <summary>Whether the last screen shows an IMGUI text field or slider that typing for this name reaches.</summary>
        public static bool ShowsControl(string name)
        {
            foreach (var l in screen)
            {
                if (!l.StartsWith("field: ") && !l.StartsWith("password: ") && !l.StartsWith("slider: ")) continue;
                var label = l.Substring(l.IndexOf(' ') + 1);
                if (GUI.Names(label.Substring(0, Math.Max(0, label.IndexOf(" = "))), name)) return true;
            }
            return false;
        }

        /// <summary>What the game logged since start (Debug.Log, warnings, errors).</summary>
        public static IList<string> Log { get { return log.AsReadOnly(); } }

        internal static void WriteLog(string prefix, object message)
        {
            var line = prefix + (message == null ? "Null" : message.ToString());
            log.Add(line);
            if (Echo) Out.WriteLine(line);
        }
    }
}
