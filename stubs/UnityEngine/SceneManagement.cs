// Stand-in for UnityEngine.SceneManagement: scenes are the build functions the host or a test registers with StandIn.AddScene.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int i;
        public int buildIndex => i;
        public string name => StandIn.SceneName(i);
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { i = StandIn.active };
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int i = StandIn.scenes.FindIndex(s => s.name == sceneName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            else LoadScene(i, mode);
        }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= StandIn.scenes.Count) { Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex); return; }
            StandIn.pending = sceneBuildIndex;
            StandIn.additive = mode == LoadSceneMode.Additive;
        }
    }
}
