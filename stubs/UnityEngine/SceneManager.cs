// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading a scene through the builder the host registered. Not the real engine.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int index;

        public int buildIndex
        {
            get { return index; }
        }
    }

    public static class SceneManager
    {
        // At the end of the frame every scene object is destroyed and the scene is built again.
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineLoop.LoadScene(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            Scene scene = new Scene();
            scene.index = EngineLoop.activeScene;
            return scene;
        }
    }
}
