// Stand-in for Unity's Resources, TextAsset, Texture, Texture2D, Sprite, RenderTexture and Graphics (sizes only, no pixels; headless).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads real files under &lt;AppContext.BaseDirectory&gt;/Resources (TextAsset from text files,
    /// Texture2D or Sprite from images); a missing asset is a blank placeholder of the asked type,
    /// and a prefab a lenient placeholder GameObject. The same path and type give the same object.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static readonly string[] s_textExts = { ".json", ".txt", ".bytes", ".csv", ".xml" };
        static readonly string[] s_imageExts = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_audioExts = { ".wav", ".mp3", ".ogg" };

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string t_key = path + "|" + systemTypeInstance.FullName;
            if (s_cache.TryGetValue(t_key, out Object t_cached) && t_cached != null) return t_cached;
            Object t_obj = null;
            string t_dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (Directory.Exists(t_dir))
                foreach (string t_file in Directory.GetFiles(t_dir, Path.GetFileName(path) + ".*"))
                    if ((t_obj = FromFile(t_file, systemTypeInstance)) != null) break;
            // A missing asset gives a placeholder here, unlike Unity, where Resources.Load returns
            // null.
            if (t_obj == null) t_obj = Placeholder(Path.GetFileName(path), systemTypeInstance);
            s_cache[t_key] = t_obj;
            return t_obj;
        }

        public static Object[] LoadAll(string path)
        {
            List<Object> t_all = new List<Object>();
            string t_dir = Path.Combine(Root, path);
            if (Directory.Exists(t_dir))
            {
                string[] t_files = Directory.GetFiles(t_dir, "*", SearchOption.AllDirectories);
                Array.Sort(t_files, StringComparer.Ordinal);
                foreach (string t_file in t_files)
                {
                    Object o = FromFile(t_file, typeof(Object));
                    if (o != null) t_all.Add(o);
                }
            }
            return t_all.ToArray();
        }

        /// <summary>
        /// Unloads nothing and returns an operation that is already done, unlike Unity, which
        /// unloads unused assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        static bool Fits(Type asked, Type made) { return asked.IsAssignableFrom(made); }

        static Object FromFile(string file, Type type)
        {
            string t_ext = Path.GetExtension(file).ToLowerInvariant();
            string t_name = Path.GetFileNameWithoutExtension(file);
            if (Array.IndexOf(s_textExts, t_ext) >= 0 && Fits(type, typeof(TextAsset)))
                return new TextAsset(File.ReadAllText(file)) { name = t_name };
            if (Array.IndexOf(s_imageExts, t_ext) >= 0 && (Fits(type, typeof(Texture2D)) || type == typeof(Sprite)))
            {
                Texture2D t_tex = new Texture2D(2, 2) { name = t_name };
                t_tex.LoadImage(File.ReadAllBytes(file));
                if (type != typeof(Sprite)) return t_tex;
                return new Sprite { name = t_name, texture = t_tex, rect = new Rect(0f, 0f, t_tex.width, t_tex.height), pivot = new Vector2(0.5f, 0.5f) };
            }
            if (Array.IndexOf(s_audioExts, t_ext) >= 0 && Fits(type, typeof(AudioClip)))
                return AudioClip.LoadFile(file) ?? AudioClip.Create(t_name, 44100, 1, 44100, false);
            return null;
        }

        static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Sprite)) return BlankSprite(name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(100, 100) { name = name };
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (type == typeof(TextAsset)) return new TextAsset("") { name = name };
            if (type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return null;
            GameObject t_prefab = new GameObject(name, true) { m_lenient = true };
            if (!typeof(Component).IsAssignableFrom(type)) return t_prefab;
            return t_prefab.FindComponent(type) ?? UnityStandIn.Engine.AddPlaceholderComponent(t_prefab, type);
        }

        internal static Sprite BlankSprite(string name)
        {
            Texture2D t_tex = new Texture2D(100, 100) { name = name };
            return new Sprite { name = name, texture = t_tex, rect = new Rect(0f, 0f, 100f, 100f), pivot = new Vector2(0.5f, 0.5f) };
        }
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        internal TextAsset(string text) { m_text = text; }
        public string text { get { return m_text; } }
    }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public virtual int width { get { return m_width; } }
        public virtual int height { get { return m_height; } }
    }

    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_width = width; m_height = height; }
        /// <summary>
        /// The format and mipChain arguments are ignored here, unlike Unity, which uses them to
        /// create the texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>Reads the width and height of PNG or JPEG data; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_width = BigEndian(data, 16, 4);
                m_height = BigEndian(data, 20, 4);
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte t_marker = data[i + 1];
                    int t_len = BigEndian(data, i + 2, 2);
                    if (t_marker >= 0xC0 && t_marker <= 0xCF && t_marker != 0xC4 && t_marker != 0xC8 && t_marker != 0xCC)
                    {
                        m_height = BigEndian(data, i + 5, 2);
                        m_width = BigEndian(data, i + 7, 2);
                        return true;
                    }
                    i += 2 + t_len;
                }
            }
            return false;
        }

        static int BigEndian(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | d[at + i];
            return v;
        }

        /// <summary>
        /// These have empty bodies in this stub, so no pixels are stored or read, unlike Unity,
        /// where SetPixel and ReadPixels change the texture's pixels and Apply uploads them.
        /// </summary>
        public void Apply() { }
        public void SetPixel(int x, int y, Color color) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }

        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : "", texture = texture, rect = rect, pivot = pivot };
        }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            // Always makes a new texture that keeps only the size, ignoring depth, format and
            // readWrite, unlike Unity, which can hand back a pooled texture.
            return new RenderTexture { m_width = width, m_height = height };
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing in this stub, unlike Unity, which renders the source into the
        /// destination.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
    }
}
