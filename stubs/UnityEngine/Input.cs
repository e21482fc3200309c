// Stand-in for UnityEngine.Input and Screen (Unity engine): what the host set for this frame (mouse position,
// scroll, keys pressed), and the screen size from EngineHost.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Input {
        // No pointer over the window until the host moves it there
        static readonly Vector3 Outside = new Vector3(-1, -1, 0);
        internal static Vector3 mouse = Outside;
        internal static float pendingScroll;
        static Vector2 scroll;
        internal static HashSet<string> pendingKeys = new HashSet<string>();
        static HashSet<string> keys = new HashSet<string>();

        public static Vector3 mousePosition => mouse;
        public static Vector2 mouseScrollDelta => scroll;
        public static bool GetKeyDown(string name) { return keys.Contains(name.ToLowerInvariant()); }

        internal static void BeginFrame() {
            keys = new HashSet<string>(pendingKeys);
            pendingKeys.Clear();
            scroll = new Vector2(0f, pendingScroll);
            pendingScroll = 0f;
        }

        internal static void EndFrame() {
            keys.Clear();
            scroll = Vector2.zero;
        }

        internal static void Reset() {
            EndFrame();
            pendingKeys.Clear();
            pendingScroll = 0f;
            mouse = Outside;
        }
    }

    public static class Screen {
        public static int width => EngineHost.ScreenWidth;
    }
}
