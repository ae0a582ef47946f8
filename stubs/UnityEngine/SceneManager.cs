// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading a scene through the builder the host registered. Not the real engine.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame every scene object is destroyed and the scene is built again.
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineLoop.LoadScene(sceneBuildIndex);
        }
    }
}
