// Stand-in for Unity's assets and plain components: Sprite, Texture2D (real pixels and PNG),
// Font, audio, renderers, particles, Camera, Canvas, TextMesh, GUIText, and AssetBundle, where a
// bundle is a text file naming its assets one a line (art is a blank placeholder).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// format and mipmap are ignored, and every texture keeps four colour channels. An RGB24
        /// texture here keeps any alpha it is given, while Unity's RGB24 has none.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height;
            pixels = Enumerable.Repeat(Color.clear, Math.Max(0, width * height)).ToArray();
        }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return block;
        }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
        /// <summary>
        /// Empty here, since no GPU copy exists and the pixels SetPixels gave are already what
        /// every reader sees. Unity's Apply uploads them to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>A real PNG of the pixels (RGBA, 8 bits, row 0 of the texture at the bottom).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp01(f) * 255));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width); WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            WriteInt(s, (int)Crc(body));
        }
        static uint Crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
        /// <summary>A blank placeholder sprite with a name, as the bundles and folders here hold.</summary>
        public static Sprite Blank(string name) { return new Sprite { name = name, texture = new Texture2D(4, 4), rect = new Rect(0, 0, 4, 4) }; }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Material : Object { public Color color = Color.white; }

    public class AudioClip : Object { public float length; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        /// <summary>How many times it started playing (the host reports each start).</summary>
        public int starts { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop or Pause, however long the clip is. In Unity it turns
        /// false once a clip that does not loop has ended.
        /// </summary>
        public void Play() { isPlaying = true; starts++; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public int sortingOrder;
        public Bounds bounds;
    }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Collider2D : Behaviour { }
    public class TextMesh : Component { public string text = ""; public Color color = Color.white; }
    public class GUIText : Behaviour { public string text = ""; }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Gives the first Camera found, whatever its tag. Unity's Camera.main looks for an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public Color backgroundColor;
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        public int sortingOrder;
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>A bundle is a text file naming its assets, one a line.</summary>
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        string[] names;

        /// <summary>A jar:file://&lt;dataPath&gt;!/assets/... path is read from &lt;dataPath&gt;/assets/...</summary>
        internal static string LocalPath(string path)
        {
            if (path.StartsWith("jar:file://"))
            {
                int bang = path.IndexOf("!/");
                return path.Substring("jar:file://".Length, bang - "jar:file://".Length) + "/" + path.Substring(bang + 2);
            }
            if (path.StartsWith("file://")) return path.Substring("file://".Length);
            return path;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            string file = LocalPath(path);
            if (!File.Exists(file)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            if (loaded.Any(b => !b.destroyed && b.name == Path.GetFileNameWithoutExtension(file)))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(file) };
            bundle.names = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            loaded.Add(bundle);
            return bundle;
        }
        public static AssetBundle LoadFromMemory(byte[] data)
        {
            var bundle = new AssetBundle { name = "memory" };
            bundle.names = System.Text.Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            return bundle;
        }
        /// <summary>
        /// The request comes back already done, so a coroutine yielding it resumes on the next
        /// frame. Unity loads the bundle in the background over later frames.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }

        public Object[] LoadAllAssets() { return LoadAllAssets<Sprite>(); }
        public T[] LoadAllAssets<T>() where T : Object
        {
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(Object)) return new T[0];
            return names.Select(n => (T)(Object)Sprite.Blank(n)).ToArray();
        }
        public T LoadAsset<T>(string name) where T : Object { return LoadAllAssets<T>().FirstOrDefault(a => a.name == name); }
        public Object LoadAsset(string name) { return LoadAsset<Sprite>(name); }
        /// <summary>
        /// unloadAllLoadedObjects is ignored, so sprites already taken from the bundle live on.
        /// Unity destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; loaded.Remove(this); }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in loaded.ToArray()) b.Unload(unloadAllObjects); }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; private set; }
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; isDone = true; progress = 1f; }
    }
}
