// Stand-in for UnityEngine.Application and RuntimePlatform (Unity engine): a playing Linux player; Quit and
// CaptureScreenshot are reported to the host; the log callback that Debug raises.
using System;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer,
        MetroPlayerX86, MetroPlayerX64, MetroPlayerARM, WP8Player
    }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath => EngineHost.PersistentDataPath;

        public static void Quit() { EngineHost.QuitRequested = true; }
        public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot: " + filename); }

        internal static void Log(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
        internal static void Reset() {
            logMessageReceived = null;
        }
    }
}
