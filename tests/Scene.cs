using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine: no objects, time zero, its own persistent data folder.</summary>
public abstract class Scene : IDisposable
{
    protected Scene()
    {
        Host.Reset();
        Host.Echo = false;
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        // Nor message boxes, which the game keeps in static stacks: one left open would take a later test's click.
        foreach (var stack in new[] { "messageBoxes", "infoBoxes" })
            ((System.Collections.IList)typeof(MessageBox).GetField(stack, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    /// <summary>Builds objects as a scene file would: scripts wake once all of it is there.</summary>
    protected static void Load(Action build)
    {
        Host.RegisterScene("Test", build);
        Host.Start();
    }

    /// <summary>Sets a serialized field, as the inspector does.</summary>
    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>Puts the mouse on this world point as the main camera sees it and presses the button there.</summary>
    protected static void ClickAt(Vector3 world, KeyCode button = KeyCode.Mouse0)
    {
        Host.MousePosition(Camera.main.WorldToScreenPoint(world));
        Host.Key(button);
        Host.RunFrames(3);
    }

    protected static void Frames(float seconds) { Host.RunFrames(Mathf.CeilToInt(seconds / Time.FrameTime)); }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(Host.PersistentDataPath)) Directory.Delete(Host.PersistentDataPath, true);
    }
}
