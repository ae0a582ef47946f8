// Stand-in for the Unity engine (UnityEngine): renderers, materials, shader property ids, lights, TextMesh, quality settings and SystemInfo. Nothing is drawn; values are only kept. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        // Each property name gets one id for the whole run, so calls by name and by id agree.
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
            {
                id = ids.Count + 1;
                ids.Add(name, id);
            }
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        readonly Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();

        // The renderer this material was copied for by Renderer.material, if any.
        internal Renderer instanceOwner;

        // Blank material, as the prefab placeholders make them.
        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            offsets = new Dictionary<int, Vector2>(source.offsets);
            scales = new Dictionary<int, Vector2>(source.scales);
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            colors[nameID] = value;
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public Color GetColor(int nameID)
        {
            Color value;
            colors.TryGetValue(nameID, out value);
            return value;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(Shader.PropertyToID(name));
        }

        public float GetFloat(int nameID)
        {
            float value;
            floats.TryGetValue(nameID, out value);
            return value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[Shader.PropertyToID(name)] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            scales[Shader.PropertyToID(name)] = value;
        }

        // A texture's tiling starts at (1, 1).
        public Vector2 GetTextureScale(string name)
        {
            Vector2 value;
            if (!scales.TryGetValue(Shader.PropertyToID(name), out value))
            {
                value = new Vector2(1f, 1f);
            }
            return value;
        }
    }

    public abstract class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        // Like Unity: the first access copies the shared material into one of the renderer's own, which from
        // then on is also its sharedMaterial. A blank placeholder renderer gets a blank material of its own.
        public Material material
        {
            get
            {
                if (sharedMaterial == null)
                {
                    sharedMaterial = new Material();
                    sharedMaterial.name = name;
                }
                if (sharedMaterial != null && sharedMaterial.instanceOwner != this)
                {
                    Material own = new Material(sharedMaterial);
                    own.name = sharedMaterial.name + " (Instance)";
                    own.instanceOwner = this;
                    sharedMaterial = own;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float time = 5f;
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float shadowNormalBias = 0.4f;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public enum ShadowProjection
    {
        CloseFit = 0,
        StableFit = 1
    }

    public enum ShadowQuality
    {
        HardOnly = 1,
        All = 2
    }

    public enum ShadowResolution
    {
        Medium = 1,
        High = 2
    }

    public static class QualitySettings
    {
        public static float shadowDistance;
        public static ShadowProjection shadowProjection;
        public static ShadowQuality shadows;
        public static ShadowResolution shadowResolution;
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceVersion
        {
            get { return "OpenGL ES 3.0 stand-in"; }
        }
    }
}
