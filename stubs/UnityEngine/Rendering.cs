// Stand-in for Unity's rendering side (renderers, materials, textures, text meshes, fonts, cameras, particles, animations): keeps state, draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperRight = 2, MiddleLeft = 3, MiddleRight = 5, LowerLeft = 6, LowerRight = 8 }
    public enum FontStyle { }
    public enum FilterMode { Point }
    public enum TextureFormat { ARGB32 = 5 }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled = true;
        public int sortingOrder;
        /// <summary>
        /// Bounds is a plain field that keeps whatever was last assigned, unlike Unity, which
        /// computes a renderer's bounds from its mesh or sprite and transform.
        /// </summary>
        public Bounds bounds;

        // as in Unity, a copied renderer shares the material until its own .material is asked for
        public Material material
        {
            get
            {
                if (mat == null || !ReferenceEquals(mat.owner, this)) { mat = mat == null ? new Material() : mat.Dup(); mat.owner = this; }
                return mat;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time, startWidth;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal Renderer owner;
        public Color color = Color.white;
        internal Material Dup()
        {
            Material m = new Material { name = name, color = color };
            foreach (KeyValuePair<string, object> p in props) m.props[p.Key] = p.Value;
            return m;
        }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { object v; props.TryGetValue(name, out v); return v as Texture; }
        public void SetFloat(string name, float value) { props[name] = value; }
    }

    public class Texture : Object
    {
        public int width, height, anisoLevel = 1;
        public FilterMode filterMode;
    }

    public class RenderTexture : Texture { }

    public class Texture2D : Texture
    {
        Color[] px = new Color[0];
        public TextureFormat format = TextureFormat.ARGB32;

        public Texture2D() { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); this.format = format; }

        void Resize(int w, int h) { width = w; height = h; px = new Color[w * h]; }

        public Color[] GetPixels() { return (Color[])px.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != px.Length) throw new ArgumentException("SetPixels: array size does not match the texture");
            colors.CopyTo(px, 0);
        }
        /// <summary>
        /// Apply does nothing here because SetPixels already stores the pixels; in Unity it uploads
        /// the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // PNG, 8-bit RGBA; rows top-down in the file, bottom-up in the pixel array as in Unity
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream(), z = new MemoryStream(), o = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = px[y * width + x];
                    foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp01(f) * 255f));
                }
            }
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] h = new byte[13];
            Be(h, 0, width); Be(h, 4, height); h[8] = 8; h[9] = 6;
            Chunk(o, "IHDR", h); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        // PNG, 8-bit RGB or RGBA, not interlaced
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 33 || data[0] != 137 || data[1] != 80) return false;
            int p = 8, w = 0, h = 0, bpp = 0;
            MemoryStream idat = new MemoryStream(), raw = new MemoryStream();
            while (p + 12 <= data.Length)
            {
                int len = Be(data, p);
                string t = Encoding.ASCII.GetString(data, p + 4, 4);
                if (t == "IHDR")
                {
                    w = Be(data, p + 8); h = Be(data, p + 12);
                    bpp = data[p + 16] != 8 || data[p + 20] != 0 ? 0 : data[p + 17] == 6 ? 4 : data[p + 17] == 2 ? 3 : 0;
                }
                else if (t == "IDAT") idat.Write(data, p + 8, len);
                p += len + 12;
            }
            if (bpp == 0) return false;
            idat.Position = 0;
            using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
            byte[] r = raw.ToArray();
            int stride = w * bpp;
            if (r.Length < h * (stride + 1)) return false;
            Resize(w, h);
            byte[] prev = new byte[stride], cur = new byte[stride];
            for (int y = 0; y < h; y++)
            {
                int row = y * (stride + 1), f = r[row];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
                    int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                    cur[i] = (byte)(r[row + 1 + i] + pred);
                }
                for (int x = 0; x < w; x++)
                {
                    int k = x * bpp;
                    px[(h - 1 - y) * w + x] = new Color(cur[k] / 255f, cur[k + 1] / 255f, cur[k + 2] / 255f, bpp == 4 ? cur[k + 3] / 255f : 1f);
                }
                byte[] s = prev; prev = cur; cur = s;
            }
            return true;
        }

        static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static int Be(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
        static void Chunk(Stream o, string type, byte[] d)
        {
            byte[] b = new byte[d.Length + 4], n = new byte[4];
            Encoding.ASCII.GetBytes(type).CopyTo(b, 0);
            d.CopyTo(b, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in b)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1u)));
            }
            Be(n, 0, d.Length); o.Write(n); o.Write(b); Be(n, 0, (int)~crc); o.Write(n);
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public TextAnchor anchor;
        public int fontSize;
        public FontStyle fontStyle;
        public Font font = new Font();
    }

    public class Font : Object
    {
        // no glyph data: a wide (CJK) character is one em wide, any other half an em; size 0 is the font's default, 16
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo();
            info.width = (size > 0 ? size : 16) * (ch >= 0x1100 ? 1f : 0.5f);
            return true;
        }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth { get { return Screen.width; } }

        // the first enabled camera tagged MainCamera, else the first camera, among active objects
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject g in Engine.objects.ToArray())
                {
                    if (!g.activeInHierarchy) continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c == null) continue;
                    if (c.enabled && g.CompareTag("MainCamera")) return c;
                    // Falling back to the first camera found, even a disabled or untagged one,
                    // differs from Unity, which returns null when no enabled camera is tagged
                    // MainCamera.
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // orthographic: the screen spans 2*orthographicSize world units vertically around the camera
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5f, startSize = 1f;
        public Color startColor = Color.white;
        public bool enableEmission = true;

        /// <summary>
        /// Play and Stop do nothing here, so no particles are ever emitted, unlike Unity, which
        /// starts and stops the system's emission.
        /// </summary>
        public void Play(bool withChildren = true) { }
        public void Stop(bool withChildren = true) { }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { return isPlaying = true; }
        /// <summary>
        /// Play always succeeds and sets isPlaying whatever the name, unlike Unity, which returns
        /// false when the animation cannot be played.
        /// </summary>
        public bool Play(string animation) { return isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
