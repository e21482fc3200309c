// Stand-in for UnityEngine.Application and RuntimePlatform (Unity engine): a playing Linux player; Quit and
// CaptureScreenshot are reported to the host; the log callback that Debug raises.
namespace UnityEngine {
    public enum RuntimePlatform {
        IPhonePlayer, Android, LinuxPlayer, MetroPlayerX86, MetroPlayerX64, MetroPlayerARM, WP8Player
    }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void Quit() { EngineHost.QuitRequested = true; }
        public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot: " + filename); }

        internal static void Log(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
        internal static void Reset() {
            logMessageReceived = null;
        }
    }
}
