// The host side of the engine stand-in (not a Unity type): what the example and the tests use to build scenes,
// run frames and hand in the player's input.
using System;
using System.IO;

namespace UnityEngine {
    public static class EngineHost {
        public static Action<string> SceneBuilder;
        // The scenes in the build (null: any name); the game's load of another one logs an error and changes nothing.
        public static Func<string, bool> SceneExists;
        public static event Action<string> SceneLoaded;
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "HungrySheeps");
        public static bool QuitRequested { get; set; }
        // A development build (Debug.isDebugBuild); a release player by default
        public static bool DebugBuild { get; set; }
        public static int ScreenWidth { get; set; } = 1280;
        public static int ScreenHeight { get; set; } = 720;

        public static void LoadScene(string name) { Engine.LoadScene(name); }
        public static void Step() { Engine.Step(); }
        public static void Run(float seconds) {
            int frames = (int)Math.Ceiling(seconds / Time.Frame - 1e-4);
            for (int i = 0; i < frames; i++) {
                Engine.Step();
            }
        }
        public static void Reset() {
            Engine.Reset();
            QuitRequested = false;
            DebugBuild = false;
            ScreenWidth = 1280;
            ScreenHeight = 720;
        }

        public static void SetMousePosition(Vector3 screen) { Input.mouse = screen; }
        public static void PressKey(string key) { Input.pendingKeys.Add(key.ToLowerInvariant()); }
        public static void Scroll(float delta) { Input.pendingScroll += delta; }

        internal static void RaiseSceneLoaded(string name) { SceneLoaded?.Invoke(name); }
    }
}
