// Stand-in for UnityEngine.Debug (Unity engine): messages printed to stdout (warnings, errors and exceptions
// marked as such) and passed to Application.logMessageReceived; a release build.
using System;

namespace UnityEngine {
    public static class Debug {
        /// <summary>
        /// Unity's editor always answers true; here the host's setting decides, false by default.
        /// </summary>
        public static bool isDebugBuild => EngineHost.DebugBuild;

        public static void Log(object message) { Write(message, "", LogType.Log); }
        public static void LogWarning(object message) { Write(message, "", LogType.Warning); }
        public static void LogError(object message) { Write(message, "", LogType.Error); }
        public static void LogException(Exception exception) {
            string stack = exception.StackTrace ?? "";
            Write(exception.GetType().Name + ": " + exception.Message, stack, LogType.Exception);
        }

        static void Write(object message, string stackTrace, LogType type) {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : "Exception: ";
            string where = stackTrace.Split('\n')[0].Trim();
            Console.WriteLine(prefix + text + (where.Length > 0 ? " (" + where + ")" : ""));
            Application.Log(text, stackTrace, type);
        }
    }
}
