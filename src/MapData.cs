using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the minimap and the level-switch menus show of each level: its display name, whether the
/// player marker wobbles (Confused), where the map texture sits and how it is scaled, the
/// rotation of north, and the colour behind the map.
/// </summary>
public static class MapData
{
    public enum Keys { Name, Confused, Position, Scale, North, BackColor }

    static readonly Dictionary<string, string> displayNames = new Dictionary<string, string>
    {
        { "MainMenu", "Main Menu" },
        { "Characters", "Character Select" },
    };

    /// <summary>Every key is there for every level; a level without an entry is shown under its own name.</summary>
    public static Dictionary<Keys, object> GetMapData(string levelName)
    {
        string name;
        if (!displayNames.TryGetValue(levelName, out name))
            name = levelName;
        return new Dictionary<Keys, object>
        {
            { Keys.Name, name },
            { Keys.Confused, false },
            { Keys.Position, Vector3.zero },
            { Keys.Scale, Vector3.one },
            { Keys.North, 0f },
            { Keys.BackColor, new Color32(0, 0, 0, 255) },
        };
    }
}
