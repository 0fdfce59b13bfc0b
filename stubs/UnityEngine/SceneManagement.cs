// Stand-in for UnityEngine.SceneManagement: scenes are the build functions the host or a test registers with StandIn.AddScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int i;
        public int buildIndex => i;
        public string name => StandIn.SceneName(i);
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { i = StandIn.active };
        public static void LoadScene(string sceneName)
        {
            int i = StandIn.scenes.FindIndex(s => s.name == sceneName);
            if (i < 0) Debug.LogError("No scene named '" + sceneName + "' is registered; nothing is loaded.");
            else LoadScene(i);
        }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= StandIn.scenes.Count) { Debug.LogError("No scene has build index " + sceneBuildIndex + "; nothing is loaded."); return; }
            StandIn.pending = sceneBuildIndex;
        }
    }
}
