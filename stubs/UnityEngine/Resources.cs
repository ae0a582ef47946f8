// Stand-in for the Unity engine (UnityEngine): Resources, reading src/Resources as copied beside the program
// (<AppContext.BaseDirectory>/Resources): .prefab placeholders, .png sprites, text files. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] PrefabExtensions = { ".prefab" };
        /// <summary>
        /// In this stub only .png files are found as images; Unity's Resources also loads other
        /// imported image formats, such as .jpg.
        /// </summary>
        static readonly string[] ImageExtensions = { ".png" };
        /// <summary>
        /// In this stub only these three extensions load as a TextAsset; Unity also imports .xml,
        /// .csv, .html and other text formats as TextAsset.
        /// </summary>
        static readonly string[] TextExtensions = { ".json", ".txt", ".bytes" };

        // Loaded assets by file, so each prefab is one template.
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        // For a component type, the prefab root's component of that type.
        static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path, systemTypeInstance);
            if (file == null)
            {
                return null;
            }
            Object asset = LoadFile(file);
            if (typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                GameObject root = asset as GameObject;
                return root == null ? null : root.FindComponent(systemTypeInstance);
            }
            if (asset is Sprite && !systemTypeInstance.IsInstanceOfType(asset))
            {
                asset = ((Sprite)asset).texture;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        // Done at once.
        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest(Load(path));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest(Load<T>(path));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder))
            {
                return found.ToArray();
            }
            string[] files = Directory.GetFiles(folder);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Array.IndexOf(ExtensionsFor(typeof(T)), Path.GetExtension(file).ToLowerInvariant()) < 0)
                {
                    continue;
                }
                string relative = Path.Combine(path, Path.GetFileNameWithoutExtension(file));
                T asset = Load<T>(relative);
                if (asset != null)
                {
                    found.Add(asset);
                }
            }
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This stub frees nothing. Unity unloads assets that are no longer referenced, but
            // here the cache keeps every loaded asset until ClearCache empties it.
            return new AsyncOperation();
        }

        // Loaded prefabs may point at scene objects, so they are built again after the scene goes.
        internal static void ClearCache()
        {
            cache.Clear();
        }

        static string[] ExtensionsFor(Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return PrefabExtensions;
            }
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
            {
                return ImageExtensions;
            }
            if (type == typeof(TextAsset))
            {
                return TextExtensions;
            }
            List<string> all = new List<string>(PrefabExtensions);
            all.AddRange(ImageExtensions);
            all.AddRange(TextExtensions);
            return all.ToArray();
        }

        static string FindFile(string path, Type type)
        {
            string full = Path.Combine(Root, path);
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string extension in ExtensionsFor(type))
            {
                if (File.Exists(full + extension))
                {
                    return full + extension;
                }
            }
            return null;
        }

        static Object LoadFile(string file)
        {
            Object asset;
            if (cache.TryGetValue(file, out asset))
            {
                return asset;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (extension == ".prefab")
            {
                asset = PrefabParser.Build(File.ReadAllText(file), file);
            }
            else if (extension == ".png")
            {
                asset = LoadSprite(file, name);
            }
            else
            {
                asset = new TextAsset(File.ReadAllText(file));
                asset.name = name;
            }
            cache[file] = asset;
            return asset;
        }

        // Size from the PNG header; the pixels are not read.
        static Sprite LoadSprite(string file, string name)
        {
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(file))
            {
                stream.ReadExactly(header, 0, Math.Min(24, (int)stream.Length));
            }
            int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            texture.name = name;
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
