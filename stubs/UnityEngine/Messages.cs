// Part of the engine stand-in (see README): calls script methods by name, as the engine does for
// Awake, Update, OnTriggerEnter, SendMessage and Invoke, whatever their visibility.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (!cache.TryGetValue(key, out found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                                    && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                found = list.ToArray();
                cache[key] = found;
            }
            return found;
        }

        internal static bool Has(object target, string name) { return Find(target.GetType(), name).Length > 0; }

        static MethodInfo Pick(MethodInfo[] methods, object value, bool hasValue)
        {
            if (hasValue)
            {
                var m = methods.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
                if (m != null) return m;
            }
            return methods.FirstOrDefault(x => x.GetParameters().Length == 0) ?? methods.FirstOrDefault(x => x.GetParameters().Length == 1);
        }

        /// <summary>Calls the method on the target; returns what it returns (a coroutine's IEnumerator).</summary>
        internal static object Invoke(object target, string name, object value, bool hasValue = true)
        {
            var m = Pick(Find(target.GetType(), name), value, hasValue);
            if (m == null) return null;
            var ps = m.GetParameters();
            object arg = value;
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
            try
            {
                return m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Calls the method on every script of the object that has one (SendMessage); true when one did.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour) || !Has(c, name)) continue;
                any = true;
                var r = Invoke(c, name, value, value != null);
                var routine = r as System.Collections.IEnumerator;
                if (routine != null) ((MonoBehaviour)c).StartCoroutine(routine);
            }
            return any;
        }
    }
}
