using System.Collections.Generic;
using UnityEngine;

/// <summary>Named places that players can be teleported to (/tele @name, /race start).</summary>
public static class POI
{
    public static readonly Dictionary<string, Vector3> list = new Dictionary<string, Vector3>
    {
        { "spawn", Vector3.zero },
        { "race", new Vector3(0f, 150f, 0f) },
    };

    public static bool GetPoint(string name, out Vector3 position)
    {
        return list.TryGetValue(name.ToLowerInvariant(), out position);
    }
}
