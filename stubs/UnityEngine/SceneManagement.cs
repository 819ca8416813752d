// Stand-in for Unity: scenes are built by the player's scene table (Engine.SceneBuilder).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of this frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }
    }
}
