using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Names a static method of the class to call once when the game starts. Hooks run from the highest
/// Priority to the lowest, so data that others read (AddDictionaryData at int.MaxValue) is there first.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class StartupHookAttribute : Attribute
{
    public string Method { get; private set; }
    public int Priority { get; set; }

    public StartupHookAttribute(string method)
    {
        Method = method;
    }

    [RuntimeInitializeOnLoadMethod]
    static void RunStartupHooks()
    {
        var hooks = from type in typeof(StartupHookAttribute).Assembly.GetTypes()
                    from StartupHookAttribute hook in type.GetCustomAttributes(typeof(StartupHookAttribute), false)
                    orderby hook.Priority descending
                    select new { type, hook };
        foreach (var h in hooks.ToList())
        {
            var method = h.type.GetMethod(h.hook.Method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                Debug.LogError("Startup hook " + h.type.Name + "." + h.hook.Method + " not found");
            else
                method.Invoke(null, null);
        }
    }
}
