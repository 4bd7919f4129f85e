// Stand-in of UnityEngine.Application, Screen and QualitySettings (engine stand-in, see README).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsWebPlayer = 5, WindowsEditor = 7, LinuxPlayer = 13 }

    public static class Application
    {
        public static string dataPath { get { return Host.DataPath; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// Fixed at LinuxPlayer whatever machine runs it, unlike Unity, which reports the real
        /// platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = string.Empty;

        public static void LoadLevel(string name) { Host.QueueLevel(name); }
        public static void LoadLevel(int index) { Host.QueueLevel(index); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerLoop.Broadcast("OnApplicationQuit", null);
            Host.QuitRequested = true;
        }

        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }
        /// <summary>
        /// Only the current size at 60 Hz is listed, where Unity lists the display's supported
        /// modes.
        /// </summary>
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = width, height = height, refreshRate = 60 } }; } }

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

    public static class QualitySettings
    {
        public static float lodBias { get; set; } = 1f;
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int pixelLightCount { get; set; } = 2;
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
    }
}
