// Stand-in of UnityEngine.Resources (engine stand-in, see README): prefabs come from the host's builders,
// text assets from Assets/Resources, and missing art is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] textEndings = { ".txt", ".xml", ".json", ".bytes", ".csv" };

        internal static void Reset() { loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// Any path with no asset behind it gives a blank placeholder of the asked type, and null
        /// only for a missing TextAsset or a type that can't be built, whereas Unity gives null for
        /// any missing asset.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var key = type.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset) return asset;
            asset = Find(path, type);
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        static Object Find(string path, Type type)
        {
            var builder = Host.PrefabBuilder(path);
            if (builder != null && (type == typeof(Object) || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject prefab;
                PlayerLoop.BuildingAssetDepth++;
                try { prefab = builder(); }
                finally { PlayerLoop.BuildingAssetDepth--; }
                if (prefab != null && prefab.name == "New Game Object") prefab.name = Path.GetFileName(path);
                return typeof(Component).IsAssignableFrom(type) ? (Object)prefab.GetComponent(type) : prefab;
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var file = File(path, textEndings);
                if (file != null) return new TextAsset(System.IO.File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Object) || type == typeof(Shader))
            {
                var file = File(path, ".shader");
                if (file != null) return new Shader { name = Path.GetFileName(path) };
            }
            if (type == typeof(Object) || type == typeof(GUISkin))
            {
                // A skin is its list of custom style names, a line each; the built-in styles are the defaults.
                var file = File(path, ".guiskin");
                if (file != null)
                    return new GUISkin
                    {
                        name = Path.GetFileName(path),
                        customStyles = System.IO.File.ReadAllLines(file).Where(l => l.Trim().Length > 0).Select(l => new GUIStyle { name = l.Trim() }).ToArray()
                    };
            }
            // Art that the project doesn't have: most untyped loads are textures; prefabs come from the host.
            return Placeholder(path, type == typeof(Object) ? typeof(Texture2D) : type);
        }

        static string File(string path, params string[] endings)
        {
            return endings.Select(e => Path.Combine(Host.DataPath, "Resources", path + e)).FirstOrDefault(System.IO.File.Exists);
        }

        /// <summary>Missing art: a blank asset of the asked type, named after the path.</summary>
        static Object Placeholder(string path, Type type)
        {
            var name = Path.GetFileName(path);
            if (type == typeof(GameObject))
            {
                PlayerLoop.BuildingAssetDepth++;
                try { return new GameObject(name); }
                finally { PlayerLoop.BuildingAssetDepth--; }
            }
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null && type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Host.DataPath, "Resources", path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
                .Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), type))
                .Where(o => o != null).Distinct().ToArray();
        }

        /// <summary>
        /// The body is empty, so nothing is freed and the cached asset is still returned by later
        /// loads, while Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] data) { this.data = data; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }
}
