// Stand-in of UnityEngine.Debug (engine stand-in, see README): writes to the console and to the host's log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return Host.IsDebugBuild; } }

        public static void Log(object message) { Host.WriteLog("", message); }
        /// <summary>
        /// The context is ignored here; Unity highlights that object when the console entry is
        /// selected.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Host.WriteLog("Warning: ", message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Host.WriteLog("Error: ", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Host.WriteLog("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        /// <summary>
        /// Draws nothing, unlike Unity's Scene-view line.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
    }
}
