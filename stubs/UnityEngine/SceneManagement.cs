// Stand-in for UnityEngine.SceneManagement: a load takes effect at the next frame of the
// stand-in's loop (Engine), from the builder that host/ registered for that name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
