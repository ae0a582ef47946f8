// Stand-in for the Unity engine (UnityEngine): the asset classes Texture, Texture2D (size side), Sprite and TextAsset. Not the real engine.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // The pixel side (ReadPixels, Apply, EncodeToPNG) is in another file.
    public partial class Texture2D : Texture
    {
        readonly TextureFormat textureFormat;

        /// <summary>
        /// mipChain is ignored here; in Unity it decides whether the texture gets mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.textureFormat = textureFormat;
        }

        public TextureFormat format
        {
            get { return textureFormat; }
        }
    }

    public class Sprite : Object
    {
        Texture2D spriteTexture;

        internal Sprite()
        {
        }

        public Texture2D texture
        {
            get { return spriteTexture; }
        }

        /// <summary>
        /// Rect and pivot are ignored here; in Unity they set the sprite's texture area and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.spriteTexture = texture;
            sprite.name = texture != null ? texture.name : "";
            return sprite;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text)
        {
            content = text ?? "";
        }

        public string text
        {
            get { return content; }
        }
    }
}
