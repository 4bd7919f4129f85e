// Replacement of the df* UI library's small types (DaikonForge, see README), written from their callers in
// src: event arguments, the sprite atlas, the attribute on src's df delegates, and the types that src's df
// interfaces name.
using System;
using System.Collections.Generic;
using UnityEngine;

[AttributeUsage(AttributeTargets.Delegate)]
public sealed class dfEventCategoryAttribute : Attribute
{
    public dfEventCategoryAttribute(string category) { }
}

public class dfControlEventArgs
{
    public bool Used { get; private set; }

    /// <summary>Stops the event from going on to the parent controls.</summary>
    public void Use() { Used = true; }
}

public class dfMouseEventArgs : dfControlEventArgs
{
    public dfMouseEventArgs(dfControl source, dfMouseButtons button, int clicks, Ray ray, Vector2 position, float wheelDelta) { Buttons = button; }

    public dfMouseButtons Buttons { get; private set; }
}

public class dfFocusEventArgs : dfControlEventArgs { }

public class dfDragEventArgs : dfControlEventArgs
{
    public object Data { get; set; }
}

public class dfTouchEventArgs : dfControlEventArgs { }

public class dfKeyEventArgs : dfControlEventArgs { }

/// <summary>A set of named sprites, each a region (in UV units) of the material's texture.</summary>
public class dfAtlas : MonoBehaviour
{
    [Serializable]
    public class ItemInfo
    {
        public string name;
        public Rect region;
    }

    [SerializeField] protected Material material;
    [SerializeField] protected List<ItemInfo> items = new List<ItemInfo>();

    public Material Material { get { return material; } set { material = value; } }

    public void AddItems(IEnumerable<ItemInfo> list) { items.AddRange(list); }
}

public class dfList<T> : List<T> { }

/// <summary>What a control hands the renderer; nothing is drawn here.</summary>
public class dfRenderData { }

/// <summary>The sender of tween notifications.</summary>
public abstract class dfTweenPlayableBase : MonoBehaviour { }
