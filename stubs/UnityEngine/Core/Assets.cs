// Stand-in for Unity's assets: Resources.Load gives blank placeholders (a prefab is an empty GameObject named after its path, or what the start registered),
// and Texture2D holds real pixels that can be loaded from and encoded to image files.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Action<GameObject>> builders = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Makes a placeholder for any path, where Unity returns null when nothing is there,
            // and treats a request for plain Object as a GameObject.
            Type type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
            if (loaded.TryGetValue((path, type), out Object cached) && !cached.destroyed) return cached;
            Object asset;
            if (type == typeof(GameObject))
            {
                SceneData keep = Runtime.creationScene;
                Runtime.creationScene = Runtime.assetScene;
                GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                if (builders.TryGetValue(path, out Action<GameObject> build)) build(prefab);
                Runtime.creationScene = keep;
                asset = prefab;
            }
            else
            {
                asset = Blank(path.Substring(path.LastIndexOf('/') + 1), type);
            }
            loaded[(path, type)] = asset;
            return asset;
        }

        internal static Object Blank(string name, Type type)
        {
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(4, 4);
            else if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            else o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }

        /// <summary>
        /// Nothing is unloaded in this stub, and the operation is finished at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true, progressValue = 1 };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Always one second in this stub, whatever the clip, while Unity gives the clip's real
        /// length.
        /// </summary>
        public float length => 1f;
    }

    public class Mesh : Object { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        int w, h;

        public Texture2D(int width, int height)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            pixels = new Color32[w * h];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 255, 255, 255);
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public override int width { get => w; set { } }
        public override int height { get => h; set { } }

        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
        }
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public Color[] GetPixels()
        {
            Color[] result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != pixels.Length) throw new UnityException("SetPixels32 called with invalid number of pixels in the array");
            Array.Copy(colors, pixels, colors.Length);
        }
        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < colors.Length && i < pixels.Length; i++) pixels[i] = colors[i];
        }
        /// <summary>
        /// Does nothing in this stub because pixels are read straight from the array, while Unity
        /// uploads the changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        public bool Resize(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color32[w * h];
            return true;
        }

        /// <summary>Decodes PNG or JPG bytes into this texture (Unity's rows run bottom-up).</summary>
        internal bool Decode(byte[] data)
        {
            using (SKBitmap bmp = SKBitmap.Decode(data))
            {
                if (bmp == null) return false;
                w = bmp.Width;
                h = bmp.Height;
                pixels = new Color32[w * h];
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        SKColor c = bmp.GetPixel(x, h - 1 - y);
                        pixels[y * w + x] = new Color32(c.Red, c.Green, c.Blue, c.Alpha);
                    }
                }
            }
            return true;
        }

        internal byte[] Encode(SKEncodedImageFormat format, int quality)
        {
            using (SKBitmap bmp = new SKBitmap(w, h))
            {
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = pixels[y * w + x];
                        bmp.SetPixel(x, h - 1 - y, new SKColor(c.r, c.g, c.b, c.a));
                    }
                }
                using (SKData d = bmp.Encode(format, quality)) return d.ToArray();
            }
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => tex.Decode(data);
        /// <summary>
        /// markNonReadable is ignored, while in Unity true drops the CPU copy of the pixels.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) => tex.Decode(data);
        public static byte[] EncodeToJPG(this Texture2D tex) => tex.Encode(SKEncodedImageFormat.Jpeg, 75);
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) => tex.Encode(SKEncodedImageFormat.Jpeg, quality);
        public static byte[] EncodeToPNG(this Texture2D tex) => tex.Encode(SKEncodedImageFormat.Png, 100);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// <summary>
        /// Gives a blank sprite for any name, where Unity returns null when the atlas has no such
        /// sprite.
        /// </summary>
        public Sprite GetSprite(string name) => (Sprite)Resources.Blank(name, typeof(Sprite));
    }
}
