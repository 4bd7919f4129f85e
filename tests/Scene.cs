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

    protected static void Frames(float seconds) { Host.RunFrames(Mathf.CeilToInt(seconds / Time.FrameTime)); }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(Host.PersistentDataPath)) Directory.Delete(Host.PersistentDataPath, true);
    }
}
