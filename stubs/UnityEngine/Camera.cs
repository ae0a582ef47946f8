// Stand-in for the Unity engine (UnityEngine): Camera and RenderTexture. Nothing is rendered. Not the real engine.

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        // The texture ReadPixels would read from.
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        // The enabled scene camera tagged "MainCamera", else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.enabled)
                    {
                        continue;
                    }
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    if (first == null)
                    {
                        first = camera;
                    }
                }
                return first;
            }
        }

        public void Render()
        {
        }
    }
}
