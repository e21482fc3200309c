// Stand-in for UnityEngine.SceneManagement (Unity engine): one active scene; a load (plain or async) of a scene in the
// build happens at the end of the frame and the host's EngineHost.SceneBuilder creates the scene's objects.
namespace UnityEngine.SceneManagement {
    public struct Scene {
        internal Scene(string name) { this.name = name; }

        public string name { get; }
        public bool isLoaded => name == Engine.sceneName && Engine.sceneLoaded;

        public GameObject[] GetRootGameObjects() {
            bool active = name == Engine.sceneName;
            return Engine.objects.FindAll(g => active && !g.destroyed && !g.dontDestroy && g.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager {
        public static Scene GetActiveScene() { return new Scene(Engine.sceneName); }

        public static void LoadScene(string sceneName) {
            if (!InBuild(sceneName)) {
                return;
            }
            Engine.pendingScene = sceneName;
            Engine.pendingOperation = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) {
            if (!InBuild(sceneName)) {
                return null;
            }
            Engine.pendingScene = sceneName;
            return Engine.pendingOperation = new AsyncOperation();
        }

        static bool InBuild(string sceneName) {
            if (EngineHost.SceneExists == null || EngineHost.SceneExists(sceneName)) {
                return true;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not in the build");
            return false;
        }
    }
}
