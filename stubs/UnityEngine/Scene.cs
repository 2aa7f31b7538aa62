// Stand-in for UnityEngine.SceneManagement: scene loading through the host's scene builder, the active scene and the sceneLoaded event.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            // Outside a frame the scene loads at once, unlike Unity, which always finishes loading
            // on the next frame.
            if (EngineHost.inFrame) EngineHost.pendingScene = sceneName; else Load(sceneName);
        }

        internal static void Load(string sceneName)
        {
            foreach (var go in GameObject.all.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) go.DestroyTree(false);
            active = new Scene { name = sceneName };
            EngineHost.sceneBuilder?.Invoke(sceneName);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
