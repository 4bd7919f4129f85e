// Stand-in of UnityEngine.Object (engine stand-in, see README): names, life and death, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objectName = string.Empty;
        internal bool destroyed;
        internal bool destroyQueued;

        public string name
        {
            get { var c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : objectName; }
            set { var c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else objectName = value; }
        }

        public HideFlags hideFlags { get; set; }


        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }

        public override int GetHashCode() { return instanceId; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) PlayerLoop.DestroyNow(obj); }

        /// <summary>
        /// The flag is ignored in this stub, so assets and scene objects are destroyed alike; in
        /// Unity, destroying an asset is refused unless allowDestroyingAssets is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            // The root of the object's hierarchy is marked, even when the object is a child; Unity
            // applies DontDestroyOnLoad only to a root GameObject or a component on one, and logs
            // a warning for a child.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

    /// <summary>Instantiate: a deep copy of a GameObject with its components, serialized fields and children,
    /// with references inside the copy re-pointed to the copy.</summary>
    static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component != null ? ((Component)original).gameObject : null);
            if (sourceGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var pending = new List<Component>();
            GameObject clone;
            using (PlayerLoop.DeferAwake())
            {
                clone = CloneGameObject(sourceGo, null, map, pending);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map);
                clone.name = sourceGo.name + "(Clone)";
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                // the copy's scripts are new: they wake (once all of the copy is there) like added ones
                foreach (var b in map.Values.OfType<Behaviour>()) { b.awoken = false; b.started = false; b.enableSent = false; }
                if (clone.Live) PlayerLoop.Activate(clone);
            }
            if (original is GameObject) return clone;
            return (Object)map[original];
        }

        static GameObject CloneGameObject(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> pending)
        {
            var go = new GameObject(source.name);
            go.SetActiveQuiet(source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = copy;
                go.AttachComponent(copy);
            }
            foreach (Transform child in source.transform)
                CloneGameObject(child.gameObject, go.transform, map, pending);
            return go;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
            if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType.Assembly == typeof(Object).Assembly)
                    {
                        // engine objects keep their own state: copy it as it is
                        if (!f.IsStatic && !f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map, false));
                        continue;
                    }
                    if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map, true));
                }
        }

        static object CopyValue(object value, Dictionary<object, object> map, bool deep)
        {
            // A null array, List or [Serializable] class field stays null in the copy; Unity's
            // serializer writes such fields as an empty collection or a new instance, so a Unity
            // clone does not get them as null.
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            var type = value.GetType();
            // Delegates are copied by reference here and stay bound to the original's targets;
            // Unity does not serialize delegate fields, so a Unity clone keeps whatever its own
            // constructor and field initializers set.
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate) return value;
            if (type.IsArray)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, deep), i);
                return copy;
            }
            if (value is IList && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) copy.Add(CopyValue(item, map, deep));
                return copy;
            }
            if (type.IsValueType && !deep) return value;
            if (deep && (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false)))
            {
                if (map.TryGetValue(value, out mapped)) return mapped;
                var copy = type.IsValueType ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType) map[value] = copy;
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(value), map, f.IsPublic || f.IsDefined(typeof(SerializeField), true) || type.IsValueType));
                return copy;
            }
            // Any other class value is shared with the original here, including a public field
            // whose type lacks [Serializable]; Unity does not serialize such fields, so a Unity
            // clone keeps the value from its own field initializer instead.
            return value;
        }
    }
}
